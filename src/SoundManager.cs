/*
 * Plays music and sound effects on two AudioSources it creates under itself, with on/off flags
 * saved through SaveGameManager under "sound". Each SOUND_SFX id is throttled to one play per 0.05
 * s. Break sounds are queued 0.05 s apart through coroutines, so many hits in one frame play in
 * sequence. SetData must run before the state properties are read, since mData is only created
 * there.
 */
using UnityEngine;
using System.Collections;

using AFramework;

public class SoundManager : ManualSingletonMono<SoundManager>, ISaveData 
{
    [System.Serializable]
    public class SoundSaveData
    {
        public bool Music = true;
        public bool SFX = true;
    }
    //-----------------------------------------------

    public enum SOUND_MUSIC
    {
       NUM
    }

    public enum SOUND_SFX
    {
        BUTTONCLICK,
        MISS,
        CLEAR_ALL,
        INTRO,
        CLEAR,
        REPLACE_WEAPON,
        FIRE,

        NUM
    }
    
    /// <summary>
    /// Null until SetData runs.
    /// </summary>
    SoundSaveData mData;

    [SerializeField]
    private AudioClip[]     MUSIC;
    [SerializeField]
    private AudioClip[]     SFX;

    AudioSource     mMusicHandler;
    AudioSource     mSFXHandler;

    const float DelaySFXTime = 0.05f;
    /// <summary>
    /// Earliest time each SOUND_SFX id may play again, indexed by the enum value.
    /// </summary>
    float[] mSFXDelay;

   #region Special
   [SerializeField]
   private AudioClip[] SpecialBreak;

   [SerializeField]
   private AudioClip[] FruitSFX;

   /// <summary>
   /// Time the next break sound is due; it starts in the past, so the first one plays at once.
   /// </summary>
   float mBreakSFXDelay = -1.0f;

   /// <summary>
   /// 21 spacing entries, each DelaySFXTime, indexed by hitCount - 1 and clamped to the last entry.
   /// </summary>
   float[] SpecialDelayCheatTime = new float[]{
      DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime,
      DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime,
      DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime,
      DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime, DelaySFXTime,
      DelaySFXTime,
   };

   #endregion

   public bool SFXState
    {
        get { return mData.SFX; }
        protected set { mData.SFX = value; }
    }

    public bool MusicState
    {
        get {  return mData.Music; }
        protected set { mData.Music = value; }
    }
    
    protected override void Awake()
    {
      base.Awake();

      GameObject go = new GameObject();
        go.transform.parent = transform;
        mMusicHandler = go.AddComponent<AudioSource>();
        mMusicHandler.loop = true;
        mMusicHandler.volume = 0.55f;

      go = new GameObject();
      go.transform.parent = transform;
      mSFXHandler = go.AddComponent<AudioSource>();
      mSFXHandler.loop = false;
        mSFXHandler.volume = 0.75f;

      mSFXDelay = new float[(int)SOUND_SFX.NUM];
    }

    public void SetMusicState(bool enable)
    {
        MusicState = enable;

        if(!enable) StopMusic();
    }

    public void PlayMusic(SOUND_MUSIC music_id)
    {
        PlayMusic(MUSIC[(int)music_id]);
    }

    public void PlayMusic(AudioClip music_data)
    {
        if(!MusicState || music_data == null) return;

        if(mMusicHandler.clip != music_data)
        {
            mMusicHandler.clip = music_data;
        }
            
        // Play restarts the clip from the start, even if it is already playing.
        mMusicHandler.Play();
    }

    public void StopMusic()
    {
        if(mMusicHandler.isPlaying)
        {
            mMusicHandler.Stop();
        }
    }

    public void SetSFXState(bool enable)
    {
        SFXState = enable;

        if(!enable) StopSFX();
    }

    public void PlaySFX(SOUND_SFX sfx_id)
    {
        // For example, a sound played at 1.00 s is blocked until 1.05 s. The timestamp is updated
        // even while SFX is off.
        if(mSFXDelay[(int)sfx_id] > Time.time)
        {
            return;
        }

        PlaySFX(SFX[(int)sfx_id]);

        mSFXDelay[(int)sfx_id] = Time.time + DelaySFXTime;
    }

    public void PlaySFX(AudioClip sfx_data)
    {
        if(!SFXState || sfx_data == null) return;

        mSFXHandler.PlayOneShot(sfx_data);        
    }

    public void StopSFX()
    {
        if(mSFXHandler.isPlaying)
        {
            mSFXHandler.Stop();
        }
    }

    public object GetData()
    {
        return mData;
    }

    public void SetData(string data)
    {
        // An empty string yields the defaults, with music and SFX both on.
        if(data == string.Empty)
        {
            mData = new SoundSaveData();
        }
        else
        {
            mData = JsonUtility.FromJson<SoundSaveData>(data);
        }
    }

    public void RegisterSaveData()
    {
        SaveGameManager.instance.RegisterOptionalData("sound", this);
    }

    #region special

    public void PlayBreakSFX(int id, int hitCount)
    {
        // The id indexes FruitSFX; RingManager passes a fruit offset, or 0 for other blocks.
        AudioClip clip = FruitSFX[id];

        // A negative delay means the due time has passed, and the clip plays at once.
        StartCoroutine( PlayDelay(clip, mBreakSFXDelay - Time.time) );

        // Example: three hits at t = 10. The first plays now and moves the due time to 10.05, the
        // second waits 0.05 s and the third waits 0.10 s.
        if(mBreakSFXDelay < Time.time)
        {
            mBreakSFXDelay = Time.time;
        }

        mBreakSFXDelay += SpecialDelayCheatTime[Mathf.Min(hitCount - 1, SpecialDelayCheatTime.Length - 1)];
    }

    IEnumerator PlayDelay(AudioClip clip, float delay)
    {
        if(delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // SFXState is checked when the clip plays, not when it is queued.
        PlaySFX(clip);
    }



    #endregion
}

/*
 * Drives the game loop: it loads saved data, caches level, shape and color configs from Resources,
 * and switches between the main menu (paused) and the in-game menu. Awake registers save providers
 * and subscribes to menu, ring and bullet events; Start plays the logo, and WaitForLogo then loads
 * the first level and reveals the menus. CRLoadLevel picks a hand-made config for early levels or
 * builds a seeded random one, loads the rings and prepares a bullet, which Update fires when a
 * request arrives. Losing and completing a level route through reborn, interstitial ads and
 * reloading, and application pause, focus and quit callbacks save once per interruption.
 */
using AFramework;
using AFramework.Analytics;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GameManager : ManualSingletonMono<GameManager>
{
    [SerializeField]
    Animator LogoEffect;

    #region Components

    [SerializeField]
    MainMenu _MainMenu;

    [SerializeField]
    IngameMenu _IngameMenu;

    [SerializeField]
    AlwaysOnMenu _AlwaysOnMenu;

    [SerializeField]
    CompleteTextEffect _CompleteTextEffect;

    [SerializeField]
    MissTextEffect _MissTextEffect;

    [SerializeField]
    ParticleSystemRenderer _FlyupParticleRenderer;

    [SerializeField]
    Canvas CanvasHolder;

    [SerializeField]
    AnimatorDelay BossAppearEffect;
    #endregion

    /// <summary>
    /// Set by CRLoadLevel each time a level loads.
    /// </summary>
    LevelConfigData mCurrentConfig;
    bool mInited;
    public LevelConfigData CurrentConfig
    {
        get
        {
            return mCurrentConfig;
        }
    }

    /// <summary>
    /// Filled by CacheConfig in index order, so entry i is the config for level i+1.
    /// </summary>
    List<LevelConfigData> mConfigList = new List<LevelConfigData>();

    /// <summary>
    /// Bullet waiting at the launch point; null while paused, after a miss, or before the first
    /// load finishes.
    /// </summary>
    BulletObject mPreparedBullet;
    /// <summary>
    /// Set by RequestFireBullet and cleared at the end of every Update, so a request lasts one
    /// frame.
    /// </summary>
    bool mRequestFire;
    /// <summary>
    /// Reset on each level load and compared with MaxReborn, so with MaxReborn 1 a level allows one
    /// reborn.
    /// </summary>
    int mRebornTime;

    public bool IsInited()
    {
        return mInited;
    }

    /// <summary>
    /// Paused means the in-game menu is missing or inactive.
    /// </summary>
    public bool IsPause
    {
        get { return _IngameMenu == null || !_IngameMenu.gameObject.activeSelf; }
    }

    public bool CanReborn
    {
        get { return mRebornTime < GlobalInfo.MaxReborn && SingletonMono<AdsManager>.instance.IsVideoAvaiable(); }
    }

    #region Setup
    /// <summary>
    /// Menus and popup are scaled to zero so they stay invisible behind the logo until WaitForLogo
    /// restores them.
    /// </summary>
    protected override void Awake()
    {
        CanvasHolder.enabled = false;
        _MainMenu.gameObject.transform.localScale = Vector3.zero;
        _IngameMenu.gameObject.transform.localScale = Vector3.zero;
        _AlwaysOnMenu.gameObject.transform.localScale = Vector3.zero;
        SingletonUI<PopupUI>.instance.gameObject.transform.localScale = Vector3.zero;
        base.Awake();

        GameData.instance.RegisterSaveData();
        SingletonMono<AdsManager>.instance.RegisterSaveData();
        ManualSingletonMono<SoundManager>.instance.RegisterSaveData();
        // Runs after all three registrations so the load can fill every registered provider.
        SaveGameManager.instance.Load(true, true);

        MainMenu.EventPlay += Resume;
        IngameMenu.EventPause += Pause;
        IngameMenu.EventNotReborn += NotReborn;
        IngameMenu.EventChooseReborn += Reborn;
        RingManager.EventComboUpdated += OnComboChanged;
        GameData.EventBulletUpdated += OnBulletChanged;
        CacheConfig();

        // Works on a copy of the skybox material so the colors set later change the copy, not the
        // shared asset.
        RenderSettings.skybox = new Material(RenderSettings.skybox);
        // Needs ColorDataList, so it must follow CacheConfig; it also sets the scheme that Resume
        // and PrepareBullet read.
        RandomColor();
    }

    /// <summary>
    /// The events are static, so leaving handlers attached would keep calling a destroyed instance.
    /// </summary>
    void OnDestroy()
    {
        MainMenu.EventPlay -= Resume;
        IngameMenu.EventPause -= Pause;
        IngameMenu.EventNotReborn -= NotReborn;
        IngameMenu.EventChooseReborn -= Reborn;
        RingManager.EventComboUpdated -= OnComboChanged;
        GameData.EventBulletUpdated -= OnBulletChanged;
    }

    void Start()
    {
        SetupSystem();

        Pause();
        _CompleteTextEffect.gameObject.SetActive(false);
        _MissTextEffect.gameObject.SetActive(false);

        LogoEffect.Play(Animator.StringToHash("Logo"));
        CanvasHolder.enabled = true;
        ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.INTRO);
        // Waits for the length of the first clip playing on layer 0.
        StartCoroutine(WaitForLogo(LogoEffect.GetCurrentAnimatorClipInfo(0)[0].clip.length));
    }
    
    
    /// <summary>
    /// Fires only while in-game, with no miss effect showing, with the ring manager allowing a
    /// shot, a request this frame and a bullet ready.
    /// </summary>
    void Update()
    {
        if(_IngameMenu.gameObject.activeSelf && 
           !_MissTextEffect.gameObject.activeSelf &&
            ManualSingletonMono<RingManager>.instance.CanShoot && mRequestFire && mPreparedBullet != null)
        {
            _AlwaysOnMenu.BestScoreVisibility = false;
            // Stops the rise tween from PrepareBullet so it no longer moves the fired bullet.
            DOTween.Kill(mPreparedBullet.transform);
            // Bonus grows 0.2 per combo and caps at 3: combo 4 gives 1.8, scale 0.38 × 1.8 =
            // 0.684; combo 10 or more gives 1.14.
            float comboBonus = Mathf.Min(1f + ManualSingletonMono<RingManager>.instance.CurrentCombo * 0.2f, 3f);
            float scaleBonus = GlobalInfo.BallDefaultScale * comboBonus;
            mPreparedBullet.transform.localScale = new Vector3(scaleBonus, scaleBonus, scaleBonus);
            mPreparedBullet.FireBullet();
            PrepareBullet();
        }

        // Any press pushes back the dim deadline that RequestFireBullet checks.
        if (Input.GetMouseButtonDown(0))
            InteractWithScreen();

        mRequestFire = false;
    }
    /// <summary>
    /// The drag threshold is multiplied by dpi/80 rounded, e.g. 320 dpi gives ×4; below 40 dpi, or
    /// an unknown dpi of 0, the factor and the threshold become 0.
    /// </summary>
    void SetupSystem()
    {
        // Increase drag threshold
        int dragSize = EventSystem.current.pixelDragThreshold;
        dragSize *= Mathf.RoundToInt(Screen.dpi / 80);
        EventSystem.current.pixelDragThreshold = dragSize;

        DAP.AppRater.SetFirstShowTime(0);
    }

    #endregion
    #region Game Control

    /// <summary>
    /// Shows the main menu and returns the waiting bullet to the pool.
    /// </summary>
    void Pause()
    {
        _MainMenu.gameObject.SetActive(true);
        _IngameMenu.gameObject.SetActive(false);
        if(mPreparedBullet != null)
        {
            mPreparedBullet.ReturnToPool();
            mPreparedBullet = null;
        }
    }

    /// <summary>
    /// Does nothing until a color scheme has been chosen, since PrepareBullet reads its ball color.
    /// </summary>
    void Resume(bool prepareBullet)
    {
        if (mCurrentColorScheme == null)
            return; 
        _MainMenu.gameObject.SetActive(false);
        _IngameMenu.gameObject.SetActive(true);
        if (prepareBullet)
            PrepareBullet();
    }

    /// <summary>
    /// Uses up a reborn, restores the score backed up in OnLose and gives a new bullet.
    /// </summary>
    void Reborn()
    {
        mRebornTime++;
        GameData.instance.RestoreScore();
        PrepareBullet();
    }

    /// <summary>
    /// Zeroes the score, fires the score event through AddScore(0) and reloads the level at once.
    /// The loss counter grows on every call, but an interstitial only shows above level 3, without
    /// ad removal, at two or more losses, after which the counter resets.
    /// </summary>
    void NotReborn()
    {
        GameData.instance.ResetScore();
        GameData.instance.ResetScore();
        GameData.instance.AddScore(0);

        mAdsLostCounter++;
        if(GameData.instance.CurrentGameLevel > 3)
        {
            if (!SingletonMono<AdsManager>.instance.IsAdsRemoved() && mAdsLostCounter >= 2)
            {
                SingletonMono<AdsManager>.instance.ShowInterstitial();
                mAdsLostCounter = 0;
            }
        }
        StartCoroutine(CRLoadLevel(0));
    }
    /// <summary>
    /// Kept in memory only, not saved.
    /// </summary>
    int mAdsLostCounter;
    /// <summary>
    /// Stops pause, focus loss and quit from each saving during one interruption; cleared when the
    /// app resumes or regains focus.
    /// </summary>
    bool mSaveInInterrupt;

    /// <summary>
    /// Reports how many losses came before this completion, then resets that count for the next
    /// level.
    /// </summary>
    public void OnCompleteLevel()
    {
        SingletonMono<TrackingManager>.instance.TrackEvent(string.Format("Complete_{0}", GameData.instance.CurrentGameLevel),
                        GameData.instance.LoseCounter);
        GameData.instance.LoseCounter = 0;
        // After the effect: the level rises, the next level loads after 0.5 s, the colors change,
        // an interstitial shows for every completion above level 3 unless ads are removed, and a
        // rating dialog is requested.
        _CompleteTextEffect.StartEffect(() =>
        {
            GameData.instance.IncreaseLevel();
            StartCoroutine(CRLoadLevel(0.5f));
            RandomColor();
            if (GameData.instance.CurrentGameLevel > 3)
            {

                if (!SingletonMono<AdsManager>.instance.IsAdsRemoved())
                {
                    SingletonMono<AdsManager>.instance.ShowInterstitial();
                }
            }
            DAP.AppRater.ShowRatingDialog();
        }, 0.3f);

        SaveGameManager.instance.Save(true, true);
    }

    /// <summary>
    /// Ignored while paused, while asking about reborn, or while the miss effect plays, so one miss
    /// is handled once.
    /// </summary>
    public void OnLose()
    {
        if (IsPause || _IngameMenu.IsAskingReborn || _MissTextEffect.gameObject.activeSelf)
            return;
        GameData.instance.LoseCounter++;
        ManualSingletonMono<SoundManager>.instance.PlaySFX(SoundManager.SOUND_SFX.MISS);
        ManualSingletonMono<RingManager>.instance.GetComboText().StopEffect();
        ManualSingletonMono<UIMIssWarning>.instance.ShowWarning(true);
        if (mPreparedBullet != null)
        {
            mPreparedBullet.ReturnToPool();
            mPreparedBullet = null;
        }
        _MissTextEffect.StartEffect(() =>
        {
            if (CanReborn)
            {
                // Backs up the score so Reborn can restore it if the player accepts.
                GameData.instance.ResetScore();
                _IngameMenu.AskReborn();
            }
            else
            {
                NotReborn();
                Pause();
            }
        }, 0);
    }
    #endregion

    #region Load Config
    /// <summary>
    /// Numbered configs load from 0 upward and stop at the first missing index, so the numbering
    /// must have no gaps; folder lists load everything under each path.
    /// </summary>
    void CacheConfig()
    {
        LevelConfigData configData = null;
        bool checking = true;
        do
        {
            configData = Resources.Load<LevelConfigData>("ConfigLevel/" + mConfigList.Count);
            if (configData != null)
            {
                mConfigList.Add(configData);
            }
            else
            {
                checking = false;
            }
        } while (checking);

        mRandomNormalLevelList = Resources.LoadAll<LevelConfigData>("ConfigRandom/Normal/");
        mRandomBossLevelList = Resources.LoadAll<LevelConfigData>("ConfigRandom/Boss/");

        mRandomNormalShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultNormal/");
        mRandomHardShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultHard/");
        mRandomHellShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultHell/");
        mRandomBossShapeList = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultBoss/");
        mRandomBossShapeListFirst3 = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultNormalBoss/");

        checking = true;
        do
        {
            ColorSchemeData schemeData = Resources.Load<ColorSchemeData>("ConfigColor/" + ColorDataList.Count);
            if (schemeData != null)
            {
                ColorDataList.Add(schemeData);
            }
            else
            {
                checking = false;
            }
        } while (checking);
    }
    /// <summary>
    /// Lets the boss intro play only when a boss level loads for the first time, not when it is
    /// reloaded after a loss.
    /// </summary>
    int mLastLoadedLevel = -1;

    LevelConfigData[] mRandomNormalLevelList;
    LevelConfigData[] mRandomBossLevelList;

    RingShapeData[] mRandomNormalShapeList;
    RingShapeData[] mRandomHardShapeList;
    RingShapeData[] mRandomHellShapeList;
    RingShapeData[] mRandomBossShapeList;
    RingShapeData[] mRandomBossShapeListFirst3;

    #endregion

    #region BackgroundColor
    ColorSchemeData mCurrentColorScheme;

    /// <summary>
    /// RandomColor needs at least two schemes once one is current; with one, its loop never finds a
    /// different scheme.
    /// </summary>
    List<ColorSchemeData> ColorDataList = new List<ColorSchemeData>();

    /// <summary>
    /// Picks a random scheme that differs from the current one.
    /// </summary>
    void RandomColor()
    {
        ColorSchemeData newScheme;
        do
        {
            newScheme = ColorDataList[UnityEngine.Random.Range(0, ColorDataList.Count)];
        } while (newScheme == mCurrentColorScheme);

        StartCoroutine(CRLerpBackground(newScheme));

    }

    /// <summary>
    /// The new scheme becomes current before the first yield, so it is set as soon as
    /// StartCoroutine returns. With a previous scheme, the colors fade to black over 0.5 s and then
    /// to the new colors over 0.5 s, with the ball color blended in the second half; 0.25 s left
    /// gives t = (0.5 − 0.25) / 0.5 = 0.5.
    /// </summary>
    IEnumerator CRLerpBackground(ColorSchemeData newScheme)
    {
        ColorSchemeData oldScheme = mCurrentColorScheme;
        mCurrentColorScheme = newScheme;
        if(oldScheme != null)
        {
            float transitionTime = 0.5f;

            float sleepTime = transitionTime;
            while (sleepTime > 0)
            {
                RenderSettings.skybox.SetColor("_ColorLow", Color.Lerp(oldScheme.BGBottomColor, Color.black, (transitionTime - sleepTime) / transitionTime));
                RenderSettings.skybox.SetColor("_ColorHigh", Color.Lerp(oldScheme.BGTopColor, Color.black, (transitionTime - sleepTime) / transitionTime));
                yield return null;
                sleepTime -= Time.deltaTime;
            }

            sleepTime = transitionTime;
            while (sleepTime > 0)
            {
                RenderSettings.skybox.SetColor("_ColorLow", Color.Lerp(Color.black, mCurrentColorScheme.BGBottomColor, (transitionTime - sleepTime) / transitionTime));
                RenderSettings.skybox.SetColor("_ColorHigh", Color.Lerp(Color.black, mCurrentColorScheme.BGTopColor, (transitionTime - sleepTime) / transitionTime));
                if(mPreparedBullet != null)
                {
                    mPreparedBullet.SetColor(Color.Lerp(oldScheme.BallColor, mCurrentColorScheme.BallColor, (transitionTime - sleepTime) / transitionTime));
                }
                yield return null;
                sleepTime -= Time.deltaTime;
            }
        }
        
        // The loops stop before t reaches 1, so the exact final colors are set here.
        RenderSettings.skybox.SetColor("_ColorLow", mCurrentColorScheme.BGBottomColor);
        RenderSettings.skybox.SetColor("_ColorHigh", mCurrentColorScheme.BGTopColor);
    }
    #endregion

    #region Logo
    /// <summary>
    /// Starts loading the level 0.5 s before the logo ends, then reveals the menus. Resume(false)
    /// leaves bullet preparation to CRLoadLevel, and InteractWithScreen sets the first deadline so
    /// firing is accepted.
    /// </summary>
    IEnumerator WaitForLogo(float delay)
    {
        yield return new WaitForSeconds(delay - 0.5f);
        StartCoroutine(CRLoadLevel(0f));
        yield return new WaitForSeconds(0.5f);

        GameObject.Destroy(LogoEffect.gameObject);
        _MainMenu.gameObject.transform.localScale = Vector3.one;
        _IngameMenu.gameObject.transform.localScale = Vector3.one;
        _AlwaysOnMenu.gameObject.transform.localScale = Vector3.one;
        SingletonUI<PopupUI>.instance.gameObject.transform.localScale = Vector3.one;

        mInited = true;
        GameData.instance.CheckIncreasePlayday(true);
        Resume(false);
        InteractWithScreen();

    }
    #endregion

    #region LevelCreation
    /// <summary>
    /// Levels up to mConfigList.Count use hand-made configs; beyond that, a config is picked at
    /// random and its ring shapes are rolled.
    /// </summary>
    IEnumerator CRLoadLevel(float delaytime)
    {
        _AlwaysOnMenu.BestScoreVisibility = true;
        int currentGameLevel = GameData.instance.CurrentGameLevel;
        if(currentGameLevel > mConfigList.Count)
        {
            List<RingShapeData> checkList = new List<RingShapeData>();

            List<int> difficultyPattern = new List<int>(new int[] { 0, 1, 2 });
            // Seeding from the level number makes a random level come out the same every time it
            // loads.
            UnityEngine.Random.InitState(currentGameLevel * 57624);
            // Every fifth level is a boss level.
            if(currentGameLevel % 5 == 0)
            {
                mCurrentConfig = mRandomBossLevelList[UnityEngine.Random.Range(0, mRandomBossLevelList.Length)];
                // Rings past the first three get random difficulties 0–2 on normal levels, or 3 on
                // boss levels.
                while(difficultyPattern.Count < mCurrentConfig.RingData.Length)
                {
                    difficultyPattern.Add(3);
                }
                // The first three entries are overwritten with 3, so every ring on a boss level
                // uses boss shapes.
                difficultyPattern[0] = 3;
                difficultyPattern[1] = 3;
                difficultyPattern[2] = 3;
            }
            else
            {
                mCurrentConfig = mRandomNormalLevelList[UnityEngine.Random.Range(0, mRandomNormalLevelList.Length)];
                while(difficultyPattern.Count < mCurrentConfig.RingData.Length)
                {
                    difficultyPattern.Add(UnityEngine.Random.Range(0,3));
                }
            }

            // Sorting orders rings from easy to hard, e.g. {0,1,2,2,0} becomes {0,0,1,2,2}.
            difficultyPattern.Sort();

            RingInformation[] rings = mCurrentConfig.RingData;
            // The pattern always has at least three entries, so a random config needs at least
            // three rings.
            for (int i = 0; i < difficultyPattern.Count; i ++)
            {
                RingShapeData[] data = null;
                switch (difficultyPattern[i])
                {
                    case 0:
                        data = mRandomNormalShapeList;
                        break;
                    case 1:
                        data = mRandomHardShapeList;
                        break;
                    case 2:
                        data = mRandomHellShapeList;
                        break;
                    case 3:
                        // The first three boss rings draw from a separate boss shape list.
                        if(i <= 2)
                        {
                            data = mRandomBossShapeListFirst3;
                        }
                        else
                        {
                            data = mRandomBossShapeList;
                        }
                        
                        break;
                }
                // Rerolls until the shape is not already used in this level, so each list needs
                // more distinct shapes than the rings that draw from it.
                do
                {
                    rings[i].SetShape(data[UnityEngine.Random.Range(0, data.Length)]);
                } while (checkList.Contains(rings[i].ShapeData));
                checkList.Add(rings[i].ShapeData);
            }

            // Reseeds so later random calls no longer follow the level seed.
            UnityEngine.Random.InitState(Environment.TickCount);
        }
        else
        {
            // Clamps to the last hand-made config, so level 0 or below uses config 0.
            mCurrentConfig = mConfigList[Mathf.Min(currentGameLevel - 1, mConfigList.Count - 1)];
        }
        if (delaytime > 0)
            yield return new WaitForSeconds(delaytime);
        // Counts every load, reloads after a loss included.
        GameData.instance.PlayCounter++;
        if (GameData.instance.CurrentGameLevel % 5 == 0 && GameData.instance.CurrentGameLevel != mLastLoadedLevel)
        {
            BossAppearEffect.Play("BossFight", .6f);
            yield return new WaitForSeconds(1.2f);
        }

        // The particle mesh is loaded by the enum value's name from the Meshes folder.
        _FlyupParticleRenderer.mesh = Resources.Load<Mesh>("Meshes/" + mCurrentConfig.ParticleMeshType.ToString());
        mRebornTime = 0;
        ManualSingletonMono<RingManager>.instance.LoadRing(mCurrentConfig);
        mLastLoadedLevel = GameData.instance.CurrentGameLevel;

        // A bullet is prepared only when none is waiting and the game is in-game, so a paused load
        // leaves it to Resume.
        yield return new WaitForSeconds(0.8f);
        if (mPreparedBullet == null && !IsPause)
        {
            PrepareBullet();
        }
    }
    #endregion

    /// <summary>
    /// Saves once when the app is paused, only after start-up is done.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            if(mInited && !mSaveInInterrupt)
            {
                mSaveInInterrupt = true;
                SaveGameManager.instance.Save(true, true);
            }
        }
        else
        {
            mSaveInInterrupt = false;
        }
    }

    /// <summary>
    /// Losing focus also refreshes the dim deadline and saves once.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(!focusStatus && mInited)
        {
            InteractWithScreen();
            if (!mSaveInInterrupt)
            {
                mSaveInInterrupt = true;
                SaveGameManager.instance.Save(true, true);
            }
        }
        
        if(focusStatus)
        {
            mSaveInInterrupt = false;
        }
    }

    void OnApplicationQuit()
    {
        if (!mSaveInInterrupt)
        {
            mSaveInInterrupt = true;
            SaveGameManager.instance.Save(true, true);
        }
    }

    /// <summary>
    /// Swaps the waiting bullet for one of the newly selected type while in-game.
    /// </summary>
    void OnBulletChanged()
    {
        if (IsPause)
            return;
        if(mPreparedBullet != null)
            mPreparedBullet.ReturnToPool();
        PrepareBullet();
    }

    /// <summary>
    /// Takes a pooled bullet, stops leftover tweens, and raises it from y −6.5 to −1.8 in 0.3 s in
    /// the current ball color.
    /// </summary>
    void PrepareBullet()
    {
        BulletObject bullet = PoolManager.instance.GetBullet(GameData.instance.GetSelectedBullet());
        DOTween.Kill(bullet.transform);
        bullet.transform.position = new Vector3(0, -6.5f, 0);
        bullet.transform.DOMoveY(-1.8f, 0.3f);
        mPreparedBullet = bullet;
        mPreparedBullet.SetColor(mCurrentColorScheme.BallColor);
        OnComboChanged();
    }
    DG.Tweening.Tweener mBallScaleTween;

    /// <summary>
    /// Restarts the waiting bullet's idle animation whenever the combo changes.
    /// </summary>
    void OnComboChanged()
    {
        if(mPreparedBullet != null)
        {
            mPreparedBullet.PlayIdle();
        }
    }

    /// <summary>
    /// Starting at −1 rejects fire requests until the first InteractWithScreen.
    /// </summary>
    float mNextAutoDim = -1;
    /// <summary>
    /// Requests are dropped once Time.time reaches the deadline; the next mouse press moves it
    /// forward, and Update does the actual firing.
    /// </summary>
    public void RequestFireBullet()
    {
        if (mNextAutoDim <= Time.time)
        {
            return;
        }
            
        mRequestFire = true;
    }

    /// <summary>
    /// Called on each press, on focus loss and after the logo, e.g. a sleepTimeout of 30 at
    /// Time.time 10 sets the deadline to 40.
    /// </summary>
    void InteractWithScreen()
    {
        // Screen.sleepTimeout is in seconds; a negative value means the screen never dims, so there
        // is no deadline.
        mNextAutoDim = Screen.sleepTimeout < 0 ? float.MaxValue : Time.time + Screen.sleepTimeout;
    }
}

/*
 * Fronts the ad layer for the rest of the game: it passes video and interstitial calls to the
 * DUAdsManager singleton, which it initialises in Start, and records when an ad last started. It
 * also sends video availability to any registered listeners. It keeps a small saved record of ads
 * viewed and whether ads were removed, which the save manager reads through GetData and fills
 * through SetData. mData is null until SetData runs, so TotalAdsViewed, OnAdsViewed and the
 * remove-ads methods need the save data loaded first.
 */
using UnityEngine;
using AFramework;
using System;

#pragma warning disable 0618
public class AdsManager : SingletonMono<AdsManager>, ISaveData
{
	public enum AdsVideoEndError
    {
        UserCancel,
		None
    }

	#region Events
	event Action<bool> OnAdsVideoAvaiable;
	public Action AdsViewedEvent;
	#endregion

	#region public method
	/// <summary>
	/// Registering also asks for a video load, so a new listener hears back once the ad layer
	/// reports a playable video.
	/// </summary>
	public void RegisterAdsVideoAvaiable(Action<bool> callback)
	{
		OnAdsVideoAvaiable += callback;
		RequestVideo();
	}

	public void UnregisterAdsVideoAvaiable(Action<bool> callback)
	{
		OnAdsVideoAvaiable -= callback;
	}

	void Start()
	{
		Singleton<DUAdsManager>.instance.Init();
	}
    void OnEnable()
    {

    }

	void OnDisable()
    {
    }

    public void RequestVideo()
    {
		Singleton<DUAdsManager>.instance.RequestVideo();
    }

	/// <summary>
	/// Listeners are told no video is available right after any attempt, played or not, because the
	/// loaded video is either used up or missing; DUAdsManager starts the next load itself.
	/// </summary>
	public void ShowVideo(Action<AdsVideoEndError> callback)
    {
        if(Singleton<DUAdsManager>.instance.PlayRewardVideo(callback))
        {
			mLastAdsTime = Time.time;
        }
        OnAdsAvalable(false);
    }

    public void OnAdsAvalable(bool result)
    {
        if(OnAdsVideoAvaiable != null)
    		OnAdsVideoAvaiable(result);
    }

    public bool IsVideoAvaiable()
    {
		return Singleton<DUAdsManager>.instance.IsVideoAvaiable();
    }

    public bool IsWatchingVideoAds()
    {
		return Singleton<DUAdsManager>.instance.IsWatchingVideoAds();
    }

    public void OnAdsViewed()
    {
        mData.TotalAdsViewed += 1;
        if(AdsViewedEvent != null)
        {
            AdsViewedEvent();
        }
    }

    public int TotalAdsViewed
    {
        get
        {
            return mData.TotalAdsViewed;
        }
    }

    public void PurchaseRemoveAds()
    {
        mData.RemoveAds = true;
    }

    public bool IsAdsRemoved()
    {
        return mData.RemoveAds;
    }

    public bool IsInterstitialAvaiable()
    {
		return Singleton<DUAdsManager>.instance.IsInterstitialAvaiable();
    }

	public bool ShowInterstitial()
    {
		if (Singleton<DUAdsManager>.instance.ShowInterstitial())
		{
			mLastAdsTime = Time.time;
			return true;
		}
		return false;
    }

	/// <summary>
	/// -1 means no ad has started this session; it takes Time.time only when a video or
	/// interstitial actually starts.
	/// </summary>
	float mLastAdsTime = -1f;
	public float LastAdsTime
	{
		get
		{
			return mLastAdsTime;
		}
	}

	#endregion

	#region Save Data
	AdsData mData;
	public object GetData ()
	{
		return mData;
	}

	public void SetData (string data)
	{
        // An empty string means no saved record exists, giving zero views and ads not removed.
        if (data == string.Empty)
        {
            mData = new AdsData();
        }
        else
        {
			mData = JsonUtility.FromJson<AdsData>(data);
        }
	}

	[Serializable]
	public class AdsData
	{
		public int TotalAdsViewed;
        public bool RemoveAds;
	}

	public void RegisterSaveData ()
	{
		Singleton<SaveGameManager>.instance.RegisterMandatoryData("adsdata", this);
	}
	#endregion
}

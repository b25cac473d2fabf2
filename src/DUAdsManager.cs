/*
 * Wraps one rewarded video ad and one interstitial ad from the DAP library. Init must run first,
 * because the request and playback methods use the ad objects it creates. While a video plays, the
 * caller's end callback is stored; the result is reported once, the callback is cleared and the
 * next video is loaded. Changes in playability are sent to AdsManager, and the interstitial is
 * reloaded right after each show.
 */
using UnityEngine;
using System;
using DAP;
using AFramework;

public class DUAdsManager : Singleton<DUAdsManager>
{
	static int VIDEO_PID = 0;
	static int INTERSTITIAL_PID = 0;

	VideoAd mVideoAd;

	Action<AdsManager.AdsVideoEndError> OnAdsVideoEnd;

	public void Init()
	{
		InitRewardedVideo();
		InitInterstitial();
	}

	void InitRewardedVideo()
	{
		mVideoAd = new VideoAd(VIDEO_PID);

		// A finished video reports None only for a successful view; the callback is cleared so it
		// is not called again, and a new video is loaded in every case.
		mVideoAd.VideoAdEnd = (bool isSuccessfulView, bool isCallToActionClicked) =>
		{
			if (OnAdsVideoEnd != null)
			{
				OnAdsVideoEnd(isSuccessfulView ? AdsManager.AdsVideoEndError.None : AdsManager.AdsVideoEndError.UserCancel);
				OnAdsVideoEnd = null;
			}
			RequestVideo();
		};

		mVideoAd.VideoAdError = (int errorCode) =>
		{
			UnityEngine.Debug.LogError("DUADS: errorCode : " + errorCode);
			// A video that fails while playing ends like a cancelled one, and the next is requested.
			if (OnAdsVideoEnd != null)
			{
				OnAdsVideoEnd(AdsManager.AdsVideoEndError.UserCancel);
				OnAdsVideoEnd = null;
				RequestVideo();
			}
		};

		mVideoAd.VideoAdPlayable = () =>
		{
			// When the library signals a playable video, availability is read from the ad itself
			// and passed on to AdsManager's listeners.
			SingletonMono<AdsManager>.instance.OnAdsAvalable(mVideoAd.IsAdPlayable());
		};

		mVideoAd.VideoAdStart = () =>
		{
			UnityEngine.Debug.LogError("DUADS: VideoAdStart");
		};
		RequestVideo();
	}

	public void RequestVideo()
	{
		mVideoAd.LoadAd();
		UnityEngine.Debug.LogError("DUADS: Load Ad");
	}

	public bool PlayRewardVideo(Action<AdsManager.AdsVideoEndError> callback)
	{
		if (mVideoAd == null) return false;

		// When nothing is playable, the caller gets UserCancel at once and a reload starts, and
		// false tells AdsManager not to record an ad time.
		if (mVideoAd.IsAdPlayable())
		{
			OnAdsVideoEnd = callback;
			mVideoAd.PlayAdVideo();
			return true;
		}
		else
		{
			RequestVideo();
			if (callback != null)
			{
				callback(AdsManager.AdsVideoEndError.UserCancel);
			}
		}

		return false;
	}

	public bool IsVideoAvaiable()
	{
		return mVideoAd.IsAdPlayable();
	}

	public bool IsWatchingVideoAds()
	{
		// True from a successful PlayRewardVideo until the video ends or fails.
		return OnAdsVideoEnd != null;
	}

	void InitInterstitial()
	{
		mInterstitialAd = new InterstitialAd(INTERSTITIAL_PID);
		mInterstitialAd.InterstitialAdReceive = () => { };
		mInterstitialAd.InterstitialAdPresent = () => { UnityEngine.Debug.Log("InterstitialAdPresent"); };
		mInterstitialAd.InterstitialAdClicked = () => { UnityEngine.Debug.Log("InterstitialAdClicked"); };
		mInterstitialAd.InterstitialAdDismissed = () => { UnityEngine.Debug.Log("InterstitialAdDismissed"); };
		mInterstitialAd.InterstitialAdError = (int errorCode) => { UnityEngine.Debug.LogError("InterstitialAdError : " + errorCode); };
		RequestInterstitial();
	}

	InterstitialAd mInterstitialAd;

	public bool ShowInterstitial()
	{
		if (mInterstitialAd == null) return false;
		mInterstitialAd.ShowAd();
		UnityEngine.Debug.LogError("ShowInterstitial");
		RequestInterstitial();
		return true;
	}

	public bool IsInterstitialAvaiable()
	{
		// Available here only means the interstitial object exists, not that an ad has loaded.
		return mInterstitialAd != null;
	}	

	public void RequestInterstitial()
	{
		if (mInterstitialAd == null)
        {
            return;
        }
		mInterstitialAd.LoadAd();
		UnityEngine.Debug.LogError("LoadAd Interstitial");
	}
}

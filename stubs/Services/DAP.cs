// Stand-in for the DAP ad service (rating dialog, rewarded video, interstitial). No ad network: a loaded video is
// ready at once and is watched to the end (a test may make plays fail); an interstitial is presented and dismissed
// at once.
using System;

namespace DAP
{
    public static class AppRater
    {
        public static void SetFirstShowTime(int time) { }
        public static void ShowRatingDialog() { UnityEngine.Debug.Log("AppRater: rating dialog"); }
    }

    public class VideoAd
    {
        /// <summary>Whether a load finds a video; only a test sets it false (no fill).</summary>
        public static bool Fill = true;

        /// <summary>The error code a play reports in place of its end; 0, no error, unless a test sets it.</summary>
        public static int PlayError;

        public Action<bool, bool> VideoAdEnd;
        public Action<int> VideoAdError;
        public Action VideoAdPlayable;
        public Action VideoAdStart;
        bool mReady;

        public VideoAd(int pid) { }

        public void LoadAd()
        {
            mReady = Fill;
            if (mReady && VideoAdPlayable != null) VideoAdPlayable();
        }

        public bool IsAdPlayable() { return mReady; }

        public void PlayAdVideo()
        {
            mReady = false;
            if (VideoAdStart != null) VideoAdStart();
            if (PlayError != 0) { if (VideoAdError != null) VideoAdError(PlayError); }
            else if (VideoAdEnd != null) VideoAdEnd(true, false);
        }
    }

    public class InterstitialAd
    {
        public Action InterstitialAdReceive, InterstitialAdPresent, InterstitialAdClicked, InterstitialAdDismissed;
        public Action<int> InterstitialAdError;

        public InterstitialAd(int pid) { }

        public void LoadAd()
        {
            if (InterstitialAdReceive != null) InterstitialAdReceive();
        }

        public void ShowAd()
        {
            if (InterstitialAdPresent != null) InterstitialAdPresent();
            if (InterstitialAdDismissed != null) InterstitialAdDismissed();
        }
    }
}

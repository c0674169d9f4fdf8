// Stand-in for the ad services: Unity Ads (rewarded video) and Google Mobile Ads (interstitial).
// No ad is shown. A rewarded video is ready a frame after Initialize and Show answers `result` at
// once; an interstitial loads a frame after LoadAd and Show closes it a frame later.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>What a shown video answers; a test may set another result.</summary>
        public static ShowResult result = ShowResult.Finished;
        static bool ready;

        public static void Initialize(string gameId, bool testMode)
        {
            ready = false;
            Engine.Post(() => ready = true);
        }

        public static bool IsReady(string placementId)
        {
            return ready;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions.resultCallback(result);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Post(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            Engine.Post(() =>
            {
                loaded = false;
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            loaded = false;
            OnAdLoaded = null;
            OnAdClosed = null;
        }
    }
}

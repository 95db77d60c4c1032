// Stand-in for the Chartboost plug-in: plain, it always has an ad once created (as the SDK, it
// lives on a kept scene object); showing logs what was shown and raises the matching did... event.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
        public override string ToString() => "Default";
    }

    public enum CBImpressionError { Internal, NoAdFound }

    public static class Chartboost
    {
        static GameObject created;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;

        public static void CreateWithAppId(string appId, string appSignature)
        {
            created = new GameObject("Chartboost");
            UnityEngine.Object.DontDestroyOnLoad(created);
            Debug.Log("Chartboost created " + appId);
        }

        public static bool isInitialized() => created;
        public static void setAutoCacheAds(bool autoCacheAds) { }
        public static void cacheInterstitial(CBLocation location) { }
        public static void cacheRewardedVideo(CBLocation location) { }
        public static void restrictDataCollection(bool shouldRestrict) => Debug.Log("Chartboost restrict data collection " + shouldRestrict);
        /// <summary>
        /// Here an ad counts as ready once CreateWithAppId has run, and caching does nothing; the
        /// SDK reports only ads it has cached.
        /// </summary>
        public static bool hasInterstitial(CBLocation location) => created;
        public static bool hasRewardedVideo(CBLocation location) => created;

        /// <summary>
        /// Shows nothing and at once raises dismiss, then close; the SDK raises these after the
        /// user closes the ad.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost interstitial shown");
            didDismissInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            Debug.Log("Chartboost rewarded video shown");
            didCompleteRewardedVideo?.Invoke(location, 1);
            didCloseRewardedVideo?.Invoke(location);
        }
    }
}

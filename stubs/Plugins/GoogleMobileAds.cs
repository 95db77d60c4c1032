// Stand-in for the Google Mobile Ads (AdMob) plug-in: plain, every request fills.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("AdMob initialized " + appId);
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdRequest
    {
        internal Dictionary<string, string> extras = new Dictionary<string, string>();

        public override string ToString() => string.Join(" ", extras.Select(p => p.Key + "=" + p.Value));

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                request.extras[key] = value;
                return this;
            }

            public AdRequest Build() => request;
        }
    }

    public class BannerView
    {
        readonly AdPosition position;

        /// <summary>
        /// The ad unit and size are ignored here; the plug-in uses them to request the banner.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request) => Debug.Log("AdMob banner " + position + " loaded " + request);
        public void Show() => Debug.Log("AdMob banner " + position + " shown");
        public void Hide() => Debug.Log("AdMob banner " + position + " hidden");
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        /// <summary>
        /// Loads at once and always succeeds, so OnAdFailedToLoad is never raised; the plug-in
        /// loads over the network and can fail.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("AdMob interstitial loaded " + request);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("AdMob interstitial shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Debug.Log("AdMob rewarded video loaded " + request);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("AdMob rewarded video shown");
            // The reward is always of type "reward" with amount 1 here; the plug-in gives the ad
            // unit's configured reward.
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

// Stands in for Google Mobile Ads (GoogleMobileAds.Api): a plain stand-in. Every ad loads a couple of frames after LoadAd,
// shows at once and closes a couple of frames later (a rewarded video reports its reward first); nothing fails to load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// This stub only logs. The real call starts the SDK.
        /// </summary>
        public static void Initialize(string appId) { Debug.Log("Ad: initialized (" + appId + ")"); }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        bool destroyed, visible;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Debug.Log("Ad: banner created at " + position + " (" + adUnitId + ")");
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            Debug.Log("Ad: banner loading");
            AdRunner.Later(AdRunner.LoadFrames, () =>
            {
                if (destroyed) return;
                visible = true;
                Debug.Log("Ad: banner loaded and shown");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (destroyed || visible) return;
            visible = true;
            Debug.Log("Ad: banner shown");
        }

        public void Hide()
        {
            if (destroyed || !visible) return;
            visible = false;
            Debug.Log("Ad: banner hidden");
        }

        public void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            visible = false;
            Debug.Log("Ad: banner destroyed");
        }
    }

    public class InterstitialAd
    {
        bool destroyed, loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        /// <summary>
        /// The real InterstitialAd also raises OnAdOpening and OnAdLeavingApplication. This stub
        /// has neither event.
        /// </summary>
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { Debug.Log("Ad: interstitial created (" + adUnitId + ")"); }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            Debug.Log("Ad: interstitial loading");
            AdRunner.Later(AdRunner.LoadFrames, () =>
            {
                if (destroyed) return;
                loaded = true;
                Debug.Log("Ad: interstitial loaded");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded && !destroyed; }

        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            Debug.Log("Ad: interstitial shown");
            AdRunner.Later(AdRunner.ShowFrames, () =>
            {
                Debug.Log("Ad: interstitial closed");
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            if (destroyed) return;
            destroyed = true;
            loaded = false;
            Debug.Log("Ad: interstitial destroyed");
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (loaded) return;
            Debug.Log("Ad: rewarded video loading (" + adUnitId + ")");
            AdRunner.Later(AdRunner.LoadFrames, () =>
            {
                loaded = true;
                Debug.Log("Ad: rewarded video loaded");
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad: rewarded video shown");
            AdRunner.Later(AdRunner.ShowFrames, () =>
            {
                // The reward here is always 1 of type "reward". The real SDK reports the type and
                // amount configured for the ad unit.
                var reward = new Reward { Type = "reward", Amount = 1 };
                Debug.Log("Ad: rewarded video rewarded " + reward.Amount + " " + reward.Type);
                if (OnAdRewarded != null) OnAdRewarded(this, reward);
            });
            AdRunner.Later(AdRunner.ShowFrames + 1, () =>
            {
                Debug.Log("Ad: rewarded video closed");
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }

    // The ad service's clock: a hidden component, kept across scene loads, that runs the due ad events each frame.
    internal sealed class AdRunner : Component
    {
        internal const int LoadFrames = 2, ShowFrames = 2;

        static AdRunner runner;
        static int frame;
        static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

        internal static void Later(int frames, Action action)
        {
            if (runner == null)
            {
                pending.Clear(); // events of an engine that was reset
                var go = new GameObject("GoogleMobileAds");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<AdRunner>();
            }
            pending.Add(new KeyValuePair<int, Action>(frame + frames, action));
        }

        internal override void EngineUpdate()
        {
            if (this != runner) return;
            frame++;
            var due = pending.FindAll(p => p.Key <= frame);
            pending.RemoveAll(p => p.Key <= frame);
            foreach (var p in due)
            {
                // As in Unity, an exception thrown by a handler is logged and the loop goes on.
                try { p.Value(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

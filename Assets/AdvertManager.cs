using System;
using GoogleMobileAds.Api;
using VelraVel.Common.Runtime.Ads.Admob;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

/// <summary>
/// Eagerly created singleton; subscribing in the constructor means the Admob events are hooked as
/// soon as Instance is first touched.
/// </summary>
public sealed class AdvertManager
{
    private static readonly AdvertManager _instance = new AdvertManager();

    /// <summary>
    /// Starting at float.MinValue makes the elapsed-time check pass on the first call, so the first
    /// interstitial is never held back by the delay.
    /// </summary>
    private float _lastTimeSinceInterstitialShown = float.MinValue;
    private bool _rewardedVideoComplete;

    private AdvertManager()
    {
        AdmobAdsManager.Instance.OnInterstitialAdClosed          += HandleOnInterstitialAdClosed;
        AdmobAdsManager.Instance.OnRewardedInterstitialAdCompleted += HandleOnRewardedInterstitialAdCompleted;
    }

    public static AdvertManager Instance => _instance;

    private void HandleOnInterstitialAdClosed(object sender, EventArgs eventArgs)
    {
        // The closed event may arrive off the Unity main thread, and Time.realtimeSinceStartup
        // must be read on the main thread, so the update is queued.
        MainThreadHelper.Enqueue(SetLastTimeInterstitialShown);
    }

    /// <summary>
    /// Sets the timer on when the interstitial adverts will play again
    /// </summary>
    private void SetLastTimeInterstitialShown()
    {
        _lastTimeSinceInterstitialShown = Time.realtimeSinceStartup;
    }

    private void HandleOnRewardedInterstitialAdCompleted(object sender, Reward reward)
    {
        // Stays true until the rewarded closed handler reports it and clears it, so each reward is
        // reported to only one callback.
        _rewardedVideoComplete = true;
    }

    /// <summary>
    /// Check if the interstitial advert is ready to be shown
    /// </summary>
    /// <returns> 'true' if the interstitial advert is ready, and 'false' if it is not </returns>
    public bool IsInterstitialReady()
    {
        return AdmobAdsManager.Instance.IsInterstitialReady();
    }

    /// <summary>
    /// Check if the rewarded interstitial advert is ready to be shown
    /// </summary>
    /// <returns> 'true' if the rewarded interstitial advert is ready, and 'false' if it is not </returns>
    public bool IsRewardedInterstitialReady()
    {
       return  AdmobAdsManager.Instance.IsRewardedInterstitialReady();
    }

    /// <summary>
    /// Shows the interstitial advert to the player
    /// </summary>
    /// <param name="ignoreTimer"> Should we ignore the timer to see if we can play an advert? </param>
    public void ShowInterstitial(bool ignoreTimer, Action continueCallback)
    {
        // Check if the interstitial advert can be played
        if (!ignoreTimer && Time.realtimeSinceStartup - _lastTimeSinceInterstitialShown < DefaultResource<AdmobAdsSettings>.Instance.InterstitialDelay)
        {
            // Call the continuation function to carry on with the game play
            continueCallback?.Invoke();
            return;
        }

        // Check if the interstitial advert is ready to be played
        if (AdmobAdsManager.Instance.IsInterstitialReady())
        {
            // A wrapper is used around the given call back as we don't want that function to be subscribed to the event
            EventHandler<EventArgs> adClosedCallbackWrapper = null;
            // The wrapper removes itself on the first close, so each callback fires once and is
            // not run again by later adverts.
            adClosedCallbackWrapper = (sender, args) =>
            {
                // Call the given callback function in the main unity thread
                AdmobAdsManager.Instance.OnInterstitialAdClosed -= adClosedCallbackWrapper;
                MainThreadHelper.Enqueue(continueCallback);
            };

            // Subscribe the wrapper function, show the advert, and destroy it when its finished
            AdmobAdsManager.Instance.OnInterstitialAdClosed += adClosedCallbackWrapper;
            AdmobAdsManager.Instance.ShowInterstitial();
        }
        else
        {
            Debug.LogFormat("Interstitial ad not ready yet.");
            continueCallback?.Invoke();
        }
    }

    /// <summary>
    /// Shows the interstitial advert to the player
    /// </summary>
    /// <param name="interval"> Time which must of passed before we can show an interstitial </param>
    public void ShowInterstitial(float interval, Action continueCallback)
    {
        // Check if the interstitial advert can be played
        if (Time.realtimeSinceStartup - _lastTimeSinceInterstitialShown < interval)
        {
            // Call the continuation function to carry on with the game play
            continueCallback?.Invoke();
            return;
        }

        // Check if the interstitial advert is ready to be played
        if (AdmobAdsManager.Instance.IsInterstitialReady())
        {
            // A wrapper is used around the given call back as we don't want that function to be subscribed to the event
            EventHandler<EventArgs> adClosedCallbackWrapper = null;
            adClosedCallbackWrapper = (sender, args) =>
            {
                // Call the given callback function in the main unity thread
                AdmobAdsManager.Instance.OnInterstitialAdClosed -= adClosedCallbackWrapper;
                MainThreadHelper.Enqueue(continueCallback);
            };

            // Subscribe the wrapper function, show the advert, and destroy it when its finished
            AdmobAdsManager.Instance.OnInterstitialAdClosed += adClosedCallbackWrapper;
            AdmobAdsManager.Instance.ShowInterstitial();
        }
        else
        {
            Debug.LogFormat("Interstitial ad not ready yet.");
            continueCallback?.Invoke();
        }
    }

    /// <summary>
    /// Shows the rewarded interstitial advert to the player
    /// </summary>
    public void ShowRewardedInterstitial(Action<bool> continueCallback)
    {
        // Check if the interstitial advert is ready to be played
        if (AdmobAdsManager.Instance.IsRewardedInterstitialReady())
        {
            // A wrapper is used around the given call back as we don't want that function to be subscribed to the event
            EventHandler<EventArgs> adClosedCallbackWrapper = null;
            // The close handler only reads the completion flag; rewarded completion arrives
            // through a separate event that must fire before this queued action runs for the
            // player to be rewarded.
            adClosedCallbackWrapper = (sender, args) =>
            {
                // Call the given callback function in the main unity thread
                AdmobAdsManager.Instance.OnRewardedInterstitialAdClosed -= adClosedCallbackWrapper;
                MainThreadHelper.Enqueue(() =>
                {
                    // Reporting and then clearing on the main thread keeps a stale true from
                    // leaking into the next rewarded advert.
                    continueCallback?.Invoke(_rewardedVideoComplete);
                    _rewardedVideoComplete = false;
                });
            };

            // Subscribe the wrapper function, show the advert, and destroy it when its finished
            AdmobAdsManager.Instance.OnRewardedInterstitialAdClosed += adClosedCallbackWrapper;
            AdmobAdsManager.Instance.ShowRewardedInterstitial();
        }
        else
        {
            Debug.LogFormat("Rewarded interstitial ad not ready yet.");
            // Reports false when no advert is ready, so callers treat it as no reward.
            continueCallback?.Invoke(false);
        }
    }
}

/*
 * Wraps the Google Mobile Ads interstitial and rewarded video objects in one instance, built by
 * the static constructor. The constructor reads AdmobAdsSettings and creates each ad only when it
 * is enabled and has an id. After the first scene loads, InitialiseOnLoad requests the ads the
 * settings mark for loading at start. Each ad's closed event then starts a new load, so another ad
 * can be ready for the next Show call. Callers subscribe through the public events, which forward
 * to the SDK objects, and check the readiness methods before showing; load failures of both ad
 * types come out through one event.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

namespace VelraVel.Common.Runtime.Ads.Admob
{
	public sealed class AdmobAdsManager
	{
		private AdmobAdsSettings _settings;
		
		/// <summary>
		/// Null when interstitials are disabled or have no id; every member that uses it checks for
		/// null first, directly or through LoadInterstitial or IsInterstitialReady.
		/// </summary>
		private readonly InterstitialAd _interstitialAd;
		
		/// <summary>
		/// Holds the SDK's shared rewarded video instance rather than a new object, and is null
		/// when rewarded ads are disabled or have no id; the ad id travels with each LoadAd call
		/// instead.
		/// </summary>
		private readonly RewardBasedVideoAd _rewardedInterstitialAd;
		
		/// <summary>
		/// Registered on each request only while the settings report test mode.
		/// </summary>
		private readonly List<string> _testDeviceIds;
		
		
		private static readonly AdmobAdsManager _instance;
		
		static AdmobAdsManager()
		{
			
			_instance = new AdmobAdsManager();
			
		}
		
		private AdmobAdsManager()
		{
			_testDeviceIds = new List<string> { "FA6C5E8733FE48393CCCF5EF664683E8", "ff1db634821499679044b482bddd6936" };
		
			_settings = DefaultResource<AdmobAdsSettings>.Instance;
			// The ad is created only when its enable flag is set and the id is non-empty.
			// Otherwise the field stays null, subscriptions are logged and dropped, and loads
			// return at once.
			if ( _settings.ShowInterstitial && !string.IsNullOrEmpty( _settings.InterstitialId ) )
			{
				_interstitialAd = new InterstitialAd( _settings.InterstitialId );
			}
			if ( _settings.ShowRewardedInterstitial && !string.IsNullOrEmpty( _settings.RewardedInterstitialId ) )
			{
				_rewardedInterstitialAd = RewardBasedVideoAd.Instance;
			}
		
			if ( _interstitialAd != null )
			{
				// Reloading on close keeps an interstitial queued: each shown ad, once dismissed,
				// starts the request for the next one.
				_interstitialAd.OnAdClosed += ReloadInterstitialAd;
				_interstitialAd.OnAdFailedToLoad += InterstitialAdOnAdFailedToLoad;
			}
		
			if ( _rewardedInterstitialAd != null )
			{
				_rewardedInterstitialAd.OnAdClosed += ReloadRewardedInterstitialAd;
				// Rewarded failures go to the same handler, so OnInterstitialAdFailedToLoad is
				// raised for either ad type.
				_rewardedInterstitialAd.OnAdFailedToLoad += InterstitialAdOnAdFailedToLoad;
			}
		}
		
		public static AdmobAdsManager Instance { get { return _instance; } }
		
		/// <summary>
		/// The ad field is readonly and set only in the constructor, so a handler added while it is
		/// null is logged and lost; it is never attached later.
		/// </summary>
		public event EventHandler<EventArgs> OnInterstitialAdLoaded
		{
			add
			{
				if ( _interstitialAd == null )
				{
					Debug.LogFormat( "The interstitial ad was not initialised. The event will not be added." );
				}
				else
				{
					_interstitialAd.OnAdLoaded += value;
				}
			}
			remove
			{
				if ( _interstitialAd == null )
				{
					Debug.LogFormat( "The interstitial ad was not initialised. The event will not be removed." );
				}
				else
				{
					_interstitialAd.OnAdLoaded -= value;
				}
			}
		}
		
		public event EventHandler<EventArgs> OnInterstitialAdClosed
		{
			add
			{
				if ( _interstitialAd == null )
				{
					Debug.LogFormat( "The interstitial ad was not initialised. The event will not be added." );
				}
				else
				{
					_interstitialAd.OnAdClosed += value;
				}
			}
			remove
			{
				if ( _interstitialAd == null )
				{
					Debug.LogFormat( "The interstitial ad was not initialised. The event will not be removed." );
				}
				else
				{
					_interstitialAd.OnAdClosed -= value;
				}
			}
		}

		public event EventHandler<EventArgs> OnRewardedInterstitialAdLoaded
		{
			add
			{
				if ( _rewardedInterstitialAd == null )
				{
					Debug.LogFormat( "The rewarded interstitial ad was not initialised. The event will not be added." );
				}
				else
				{
					_rewardedInterstitialAd.OnAdLoaded += value;
				}
			}
			remove
			{
				if ( _rewardedInterstitialAd == null )
				{
					Debug.LogFormat( "The rewarded interstitial ad was not initialised. The event will not be removed." );
				}
				else
				{
					_rewardedInterstitialAd.OnAdLoaded -= value;
				}
			}
		}
		
		public event EventHandler<EventArgs> OnRewardedInterstitialAdClosed
		{
			add
			{
				if ( _rewardedInterstitialAd == null )
				{
					Debug.LogFormat( "The rewarded interstitial ad was not initialised. The event will not be added." );
				}
				else
				{
					_rewardedInterstitialAd.OnAdClosed += value;
				}
			}
			remove
			{
				if ( _rewardedInterstitialAd == null )
				{
					Debug.LogFormat( "The rewarded interstitial ad was not initialised. The event will not be removed." );
				}
				else
				{
					_rewardedInterstitialAd.OnAdClosed -= value;
				}
			}
		}
		
		public event EventHandler<Reward> OnRewardedInterstitialAdCompleted
		{
			add
			{
				if ( _rewardedInterstitialAd == null )
				{
					Debug.LogFormat( "The rewarded interstitial ad was not initialised. The event will not be added." );
				}
				else
				{
					_rewardedInterstitialAd.OnAdRewarded += value;
				}
			}
			remove
			{
				if ( _rewardedInterstitialAd == null )
				{
					Debug.LogFormat( "The rewarded interstitial ad was not initialised. The event will not be removed." );
				}
				else
				{
					_rewardedInterstitialAd.OnAdRewarded -= value;
				}
			}
		}

		/// <summary>
		/// Kept on this class instead of forwarded to the SDK, because
		/// InterstitialAdOnAdFailedToLoad rewraps the SDK arguments before raising it.
		/// </summary>
		public event EventHandler<AdmobAdsFailedToLoadEventArgs> OnInterstitialAdFailedToLoad
		{
			add { _onInterstitialAdFailedToLoad += value; }
			remove { _onInterstitialAdFailedToLoad -= value; }
		}
		
		private event EventHandler<AdmobAdsFailedToLoadEventArgs> _onInterstitialAdFailedToLoad;
		
		/// <summary>
		/// Builds a new AdRequest on each call and returns without logging when the interstitial is
		/// missing or its show flag is off.
		/// </summary>
		public void LoadInterstitial()
		{
			if ( _interstitialAd == null )
			{
				return;
			}
			
			if ( !_settings.ShowInterstitial )
			{
				return; 
			}
			
			AdRequest.Builder requestBuilder = new AdRequest.Builder();
			
			// In test mode every id in _testDeviceIds is added to the request; otherwise the
			// request carries no test devices.
			if ( _settings.IsTestMode )
			{
				foreach ( string testDeviceId in _testDeviceIds )
				{
					requestBuilder.AddTestDevice( testDeviceId );
				}
			}

			_interstitialAd.LoadAd( requestBuilder.Build() );
		}
		
		public void LoadRewardedInterstitial()
		{
			if ( _rewardedInterstitialAd == null )
			{
				return;
			}
			
			if ( !_settings.ShowRewardedInterstitial )
			{
				return; 
			}
			
			AdRequest.Builder requestBuilder = new AdRequest.Builder();
			
			if ( _settings.IsTestMode )
			{
				foreach ( string testDeviceId in _testDeviceIds )
				{
					requestBuilder.AddTestDevice(testDeviceId);
				}
			}

			// The shared rewarded object has no id of its own, so RewardedInterstitialId is
			// supplied with every request.
			_rewardedInterstitialAd.LoadAd( requestBuilder.Build(), _settings.RewardedInterstitialId );
		}

		public void ShowInterstitial()
		{
			// Does nothing when no ad is loaded; IsInterstitialReady has already logged which
			// check failed.
			if ( !IsInterstitialReady() )
			{
				return;
			}
			
			_interstitialAd.Show();
		}
		
		public void ShowRewardedInterstitial()
		{
			if ( !IsRewardedInterstitialReady() )
			{
				return;
			}
			
			_rewardedInterstitialAd.Show();
		}
		
		/// <summary>
		/// Returns false, after logging the reason, when the ad was never created or has not
		/// finished loading; true only when the SDK reports it loaded.
		/// </summary>
		public bool IsInterstitialReady()
		{
			if ( _interstitialAd == null )
			{
				Debug.LogFormat( "The interstitial ad was not initialised." );
				return false;
			}
			if ( !_interstitialAd.IsLoaded() )
			{
				Debug.LogFormat( "The interstitial ad is not ready yet." );
				return false;
			}
			
			return true;
		}
		
		public bool IsRewardedInterstitialReady()
		{
			if ( _rewardedInterstitialAd == null )
			{
				Debug.LogFormat( "The rewarded interstitial ad was not initialised." );
				return false;
			}
			if ( !_rewardedInterstitialAd.IsLoaded() )
			{
				Debug.LogFormat( "The rewarded interstitial ad is not ready yet." );
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Runs once after the first scene loads; touching Instance here runs the static
		/// constructor if nothing has yet. The on-start flags already include the show flags, so a
		/// disabled ad is not requested here.
		/// </summary>
		[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.AfterSceneLoad )]
		private static void InitialiseOnLoad()
		{
			AdmobAdsSettings settings = DefaultResource<AdmobAdsSettings>.Instance;
			if ( settings.LoadInterstitialOnGameStart )
			{
				Instance.LoadInterstitial();
			}
			if ( settings.LoadRewardedInterstitialOnGameStart )
			{
				Instance.LoadRewardedInterstitial();
			}
		}

		public void ReloadInterstitialAd( object sender, EventArgs eventArgs )
		{
			LoadInterstitial();
		}
		
		private void ReloadRewardedInterstitialAd( object sender, EventArgs eventArgs )
		{
			LoadRewardedInterstitial();
		}
		
		/// <summary>
		/// Keeps only the SDK message, wraps it in AdmobAdsFailedToLoadEventArgs and passes the SDK
		/// sender through; with no subscribers nothing is raised.
		/// </summary>
		private void InterstitialAdOnAdFailedToLoad( object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs )
		{
			if ( _onInterstitialAdFailedToLoad != null )
			{
				_onInterstitialAdFailedToLoad( sender, new AdmobAdsFailedToLoadEventArgs( adFailedToLoadEventArgs.Message ) );
			}
		}
	}
}

/*
 * Stores the Admob configuration as a serialized asset: one shared block of flags and per-platform
 * blocks, each holding ad unit ids and an optional replacement flag block. Every public property
 * resolves through _androidSettings. When its override switch is on, a flag comes from that
 * block's nested copy; otherwise it comes from _sharedSettings. The ids are read straight from
 * that platform block. AdmobAdsManager reads the asset through
 * DefaultResource<AdmobAdsSettings>.Instance when it builds and loads ads.
 */
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

namespace VelraVel.Common.Runtime.Ads.Admob
{
	/// <summary>
	/// A path is given, so the attribute forces its save-in-script-folder flag to false whatever is
	/// passed.
	/// </summary>
	[DefaultResource( "Assets/Resources/Settings", false )]
	public class AdmobAdsSettings : DefaultResource<AdmobAdsSettings>
	{
		[SerializeField]
		private SharedSettings _sharedSettings;
		
		[SerializeField]
		private PlatformSettings _androidSettings;
		
		[SerializeField]
		private PlatformSettings _iOSSettings;
		
		/// <summary>
		/// Override is all or nothing: with the switch on, every flag comes from the nested block,
		/// even those left at their defaults there.
		/// </summary>
		public bool IsTestMode { get { return _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.IsTestMode : _sharedSettings.IsTestMode; } }
		
		/// <summary>
		/// Gated by ShowBanner: with show false and load true the result is false, so nothing
		/// marked hidden is loaded at start.
		/// </summary>
		public bool LoadBannerOnGameStart { get { return ShowBanner && ( _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.LoadBannerOnGameStart : _sharedSettings.LoadBannerOnGameStart ); } }
		
		/// <summary>
		/// Same gating with ShowInterstitial; AdmobAdsManager.InitialiseOnLoad relies on this to
		/// skip disabled interstitials.
		/// </summary>
		public bool LoadInterstitialOnGameStart { get { return ShowInterstitial && ( _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.LoadInterstitialOnGameStart : _sharedSettings.LoadInterstitialOnGameStart ); } }
		
		public bool LoadRewardedInterstitialOnGameStart { get { return ShowRewardedInterstitial && ( _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.LoadRewardedInterstitialOnGameStart : _sharedSettings.LoadRewardedInterstitialOnGameStart ); } }
		
		public bool ShowBanner { get { return _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.ShowBanner : _sharedSettings.ShowBanner; } }
		
		public bool ShowInterstitial { get { return _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.ShowInterstitial : _sharedSettings.ShowInterstitial; } }
		
		public bool ShowRewardedInterstitial { get { return _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.ShowRewardedInterstitial : _sharedSettings.ShowRewardedInterstitial; } }
		
		public float InterstitialDelay { get { return _androidSettings.OverrideSharedSettings ? _androidSettings.OverriddenSharedSettings.InterstitialDelay : _sharedSettings.InterstitialDelay; } }
		
		/// <summary>
		/// Ids have no shared fallback; an empty interstitial or rewarded id leaves that ad
		/// uncreated in AdmobAdsManager.
		/// </summary>
		public string BannerId { get { return _androidSettings.BannerId; } }
		
		public string InterstitialId { get { return _androidSettings.InterstitialId; } }
		
		public string RewardedInterstitialId { get { return _androidSettings.RewardedInterstitialId; } }
		
		[System.Serializable]
		public class PlatformSettings
		{
			[SerializeField]
			private bool _overrideSharedSettings;
			
			/// <summary>
			/// Read only while _overrideSharedSettings is on; it replaces the whole shared block,
			/// not single fields.
			/// </summary>
			[SerializeField]
			private SharedSettings _overriddenSharedSettings;
			
			[SerializeField]
			private string _bannerId;
			
			[SerializeField]
			private string _interstitialId;
			
			[SerializeField]
			private string _rewardedInterstitialId;
			
			public bool OverrideSharedSettings { get { return _overrideSharedSettings; } }
			
			public string BannerId { get { return _bannerId; } }
			
			public string InterstitialId { get { return _interstitialId; } }
			
			public string RewardedInterstitialId { get { return _rewardedInterstitialId; } }
			
			public SharedSettings OverriddenSharedSettings { get { return _overriddenSharedSettings; } }
		}
		
		[System.Serializable]
		public class SharedSettings
		{
			[SerializeField]
			private bool _isTestMode;
			
			[SerializeField]
			private bool _loadBannerOnGameStart;
			
			[SerializeField]
			private bool _loadInterstitialOnGameStart;
			
			[SerializeField]
			private bool _loadRewardedInterstitialOnGameStart;
			
			[SerializeField]
			private bool _showBanner;
			
			[SerializeField]
			private bool _showInterstitial;
			
			[SerializeField]
			private bool _showRewardedInterstitial;
			
			/// <summary>
			/// Serialized default of 10.0 for new blocks; the shared block and each override block
			/// hold separate copies.
			/// </summary>
			[SerializeField]
			private float _interstitialDelay = 10.0f;
			
			public bool IsTestMode { get { return _isTestMode; } }
			
			public bool LoadBannerOnGameStart { get { return _loadBannerOnGameStart; } }
			
			public bool LoadInterstitialOnGameStart { get { return _loadInterstitialOnGameStart; } }
			
			public bool LoadRewardedInterstitialOnGameStart { get { return _loadRewardedInterstitialOnGameStart; } }
			
			public bool ShowBanner { get { return _showBanner; } }
			
			public bool ShowInterstitial { get { return _showInterstitial; } }
			
			public bool ShowRewardedInterstitial { get { return _showRewardedInterstitial; } }
			
			public float InterstitialDelay { get { return _interstitialDelay; } }
		}
	}
}

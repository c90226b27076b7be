// Stand-in for the Google Mobile Ads plug-in's RewardBasedVideoAd.
using System;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		private static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();
		
		private bool _loaded;
		
		private RewardBasedVideoAd()
		{
		}
		
		public static RewardBasedVideoAd Instance { get { return _instance; } }
		
		public event EventHandler<EventArgs> OnAdLoaded;
		
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		
		public event EventHandler<EventArgs> OnAdClosed;
		
		public event EventHandler<Reward> OnAdRewarded;
		
		public void LoadAd( AdRequest request, string adUnitId )
		{
			AdsHost.Load( this, request, loaded => _loaded = loaded, OnAdLoaded, OnAdFailedToLoad );
		}
		
		public bool IsLoaded()
		{
			return _loaded;
		}
		
		public void Show()
		{
			if ( _loaded )
			{
				_loaded = false;
				AdsHost.Open( "rewarded", () => OnAdClosed?.Invoke( this, EventArgs.Empty ),
					() => OnAdRewarded?.Invoke( this, new Reward { Type = "coins", Amount = 1 } ) );
			}
		}
	}
}

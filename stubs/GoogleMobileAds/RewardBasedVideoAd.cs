// Stand-in for the Google Mobile Ads plug-in's RewardBasedVideoAd.
using System;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd : ShowableAd
	{
		private static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();
		
		private RewardBasedVideoAd() : base( "rewarded" )
		{
		}
		
		public static RewardBasedVideoAd Instance { get { return _instance; } }
		
		public event EventHandler<Reward> OnAdRewarded;
		
		public void LoadAd( AdRequest request, string adUnitId )
		{
			Load( request );
		}
		
		internal override void Rewarded()
		{
			// Always one coin here; the plug-in gives the configured reward.
			OnAdRewarded?.Invoke( this, new Reward { Type = "coins", Amount = 1 } );
		}
	}
}

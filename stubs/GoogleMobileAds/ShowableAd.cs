// Stand-in side shared by InterstitialAd and RewardBasedVideoAd: the loaded state, a load that succeeds unless
// AdsHost has no ads to serve, and showing the ad until the player closes it.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
	public abstract class ShowableAd
	{
		private readonly string _name;
		
		private bool _loaded;
		
		internal ShowableAd( string name )
		{
			_name = name;
		}
		
		public event EventHandler<EventArgs> OnAdLoaded;
		
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		
		public event EventHandler<EventArgs> OnAdClosed;
		
		public bool IsLoaded()
		{
			return _loaded;
		}
		
		public void Show()
		{
			if ( _loaded )
			{
				_loaded = false;
				AdsHost.Open( _name, () => OnAdClosed?.Invoke( this, EventArgs.Empty ), Rewarded );
			}
		}
		
		internal void Load( AdRequest request )
		{
			AdsHost.LastRequest = request;
			_loaded = !AdsHost.NoFill;
			if ( _loaded )
			{
				OnAdLoaded?.Invoke( this, EventArgs.Empty );
			}
			else
			{
				OnAdFailedToLoad?.Invoke( this, new AdFailedToLoadEventArgs { Message = "No fill." } );
			}
		}
		
		// Watched to its end.
		internal virtual void Rewarded()
		{
		}
	}
}

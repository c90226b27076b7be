// Stand-in for the Google Mobile Ads plug-in's InterstitialAd.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		private bool _loaded;
		
		public InterstitialAd( string adUnitId )
		{
		}
		
		public event EventHandler<EventArgs> OnAdLoaded;
		
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		
		public event EventHandler<EventArgs> OnAdClosed;
		
		public void LoadAd( AdRequest request )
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
				AdsHost.Open( "interstitial", () => OnAdClosed?.Invoke( this, EventArgs.Empty ), null );
			}
		}
	}
}

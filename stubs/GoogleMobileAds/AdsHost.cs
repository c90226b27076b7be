// Host-facing side of the Google Mobile Ads stand-in: what only the host and tests set, read and do to the ads.
using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds
{
	public static class AdsHost
	{
		private static Action _close;
		
		private static Action _reward;
		
		// Loads fail with OnAdFailedToLoad( "No fill." ) while true.
		public static bool NoFill { get; set; }
		
		// "interstitial" or "rewarded" while one is shown, else null.
		public static string OpenAd { get; private set; }
		
		// What MobileAds.Initialize handed to the client.
		public static string AppId { get; internal set; }
		
		// The last request an ad was loaded with.
		public static AdRequest LastRequest { get; internal set; }
		
		// The open ad is watched to its end: OnAdRewarded for the rewarded ad, then OnAdClosed.
		public static void Watch()
		{
			_reward?.Invoke();
			Close();
		}
		
		// The open ad is closed early: OnAdClosed.
		public static void Close()
		{
			Action close = _close;
			OpenAd = null;
			_close = _reward = null;
			close?.Invoke();
		}
		
		// Called by the ads when shown.
		internal static void Open( string ad, Action close, Action reward )
		{
			OpenAd = ad;
			_close = close;
			_reward = reward;
		}
	}
}

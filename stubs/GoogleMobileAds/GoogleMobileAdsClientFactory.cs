// Stand-in for the Google Mobile Ads plug-in's client factory, which MobileAds finds by name.
using GoogleMobileAds.Common;

namespace GoogleMobileAds
{
	public class GoogleMobileAdsClientFactory
	{
		public static IMobileAdsClient MobileAdsInstance()
		{
			return new MobileAdsClient();
		}
		
		private class MobileAdsClient : IMobileAdsClient
		{
			public void Initialize( string appId )
			{
				AdsHost.AppId = appId;
			}
		}
	}
}

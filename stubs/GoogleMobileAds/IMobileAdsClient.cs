// Stand-in for the Google Mobile Ads plug-in's IMobileAdsClient.
namespace GoogleMobileAds.Common
{
	public interface IMobileAdsClient
	{
		void Initialize( string appId );
	}
}

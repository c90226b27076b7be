// Stand-in for the Google Mobile Ads plug-in's CustomNativeTemplateAd (only named by CustomNativeEventArgs).
namespace GoogleMobileAds.Api
{
	public class CustomNativeTemplateAd
	{
	}
}

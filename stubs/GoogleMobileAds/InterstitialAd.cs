// Stand-in for the Google Mobile Ads plug-in's InterstitialAd.
namespace GoogleMobileAds.Api
{
	public class InterstitialAd : ShowableAd
	{
		public InterstitialAd( string adUnitId ) : base( "interstitial" )
		{
		}
		
		public void LoadAd( AdRequest request )
		{
			Load( request );
		}
	}
}

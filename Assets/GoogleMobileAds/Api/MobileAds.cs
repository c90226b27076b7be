using GoogleMobileAds.Common;
using System;
using System.Reflection;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        /// <summary>
        /// Resolved once in the static initializer; if the factory type or method cannot be found,
        /// this throws and every later use of MobileAds fails with a TypeInitializationException.
        /// </summary>
        private static readonly IMobileAdsClient client = GetMobileAdsClient();

        /// <summary>
        /// Initializes the Google Mobile Ads SDK. This must be called before loading ads with
        /// google-services.json.
        /// </summary>
        /// <param name="appId">
        /// "Google AdMob requires an app_id key inside an app's Info.plist. Starting with the Google Mobile
        /// Ads SDK Version 6.7.0, if an app_id key is missing or invalid, you will get a crash at startup. You can
        /// find Your app's AdMob app ID on the AdMob UI:
        /// Sign in to your AdMob account.
        /// On the sidebar, click App Settings and then App IDs.
        /// Select your app
        /// Copy the AdMob app ID.
        ///
        /// Example:
        /// <string>ca-app-pub-XXXXXXXXXXXXXXXX~YYYYYYYYYY</string>
        /// "
        /// </param>
        public static void Initialize(string appId)
        {
            client.Initialize(appId);
        }

        private static IMobileAdsClient GetMobileAdsClient()
        {
            // Looked up by name at runtime; the factory must be compiled into Assembly-CSharp, or
            // Type.GetType returns null.
            Type googleMobileAdsClientFactory = Type.GetType("GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
            MethodInfo mobileAdsInstanceMethod = googleMobileAdsClientFactory.GetMethod(
                "MobileAdsInstance",
                BindingFlags.Public | BindingFlags.Static);
            // Static call with no target or arguments; the result must implement IMobileAdsClient
            // or the cast throws.
            return (IMobileAdsClient)mobileAdsInstanceMethod.Invoke(null, null);
        }
    }
}

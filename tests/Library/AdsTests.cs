/*
 * Drives the ad managers through the in-process ad host: each test restarts the engine with fill
 * on, then loads, shows and closes ads and checks AdsHost's open ad, the readiness flags and the
 * last ad request. AdsHost.NoFill makes loads fail, and closing an ad starts its reload, so the
 * order of NoFill, Show and Close decides what is loaded afterwards.
 */
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine;
using VelraVel.Common.Runtime.Ads.Admob;
using Xunit;

namespace Tests.Library
{
    // AdmobAdsManager and AdvertManager live for the whole process: each test starts the game afresh
    // with no ad open and ads served.
    public class AdsTests
    {
        private static AdmobAdsManager Ads => AdmobAdsManager.Instance;

        /// <summary>
        /// NoFill is cleared before Close, so the reload that closing starts and the loads at game
        /// start both succeed.
        /// </summary>
        public AdsTests()
        {
            AdsHost.NoFill = false;
            AdsHost.Close();
            StartGame();
        }

        /// <summary>
        /// Starting the engine with AdvertManager's assembly is what loads both ads, as the first
        /// test shows; the empty scene only gives the engine something to run.
        /// </summary>
        private static void StartGame()
        {
            EngineHost.Reset();
            EngineHost.RegisterScene(0, "Empty", () => { });
            EngineHost.Start(typeof(AdvertManager).Assembly);
        }

        [Fact]
        public void AdmobAdsManager_loads_both_ads_on_game_start_with_the_test_devices()
        {
            // Failed loads leave both ads unready first, so readiness seen after StartGame can
            // only come from the restart.
            AdsHost.NoFill = true;
            Ads.LoadInterstitial();
            Ads.LoadRewardedInterstitial();
            AdsHost.NoFill = false;
            Assert.False(Ads.IsInterstitialReady() || Ads.IsRewardedInterstitialReady());

            StartGame();
            Assert.True(Ads.IsInterstitialReady() && Ads.IsRewardedInterstitialReady());
            Assert.Equal(new[] { "FADFC65ED9FB2915E973C71E37F437AC", "ff454d27ffe6e94b4c770db103cbf548" },
                AdsHost.LastRequest.TestDevices);
        }

        [Fact]
        public void AdmobAdsManager_shows_the_loaded_interstitial_and_reloads_it_on_close()
        {
            Ads.ShowInterstitial();
            Assert.Equal("interstitial", AdsHost.OpenAd);
            Assert.False(Ads.IsInterstitialReady());
            // Closing starts the reload, so the interstitial is ready again without another
            // LoadInterstitial.
            AdsHost.Close();
            Assert.Null(AdsHost.OpenAd);
            Assert.True(Ads.IsInterstitialReady());
        }

        [Fact]
        public void AdmobAdsManager_reports_a_failed_load_and_shows_nothing_unloaded()
        {
            string message = null;
            EventHandler<AdmobAdsFailedToLoadEventArgs> failed = (sender, e) => message = e.Message;
            Ads.OnInterstitialAdFailedToLoad += failed;
            // The ad loaded at game start still shows; it is the reload started by Close that
            // fails and reports the message.
            AdsHost.NoFill = true;
            Ads.ShowInterstitial();
            AdsHost.Close();
            Ads.OnInterstitialAdFailedToLoad -= failed;
            Assert.Equal("No fill.", message);
            // Nothing loaded after the failure, so this show opens no ad.
            Ads.ShowInterstitial();
            Assert.Null(AdsHost.OpenAd);
        }

        [Fact]
        public void MobileAds_Initialize_hands_the_app_id_to_the_client()
        {
            MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");
            Assert.Equal("ca-app-pub-0000000000000000~0000000000", AdsHost.AppId);
        }

        [Fact]
        public void AdvertManager_reports_no_reward_when_no_rewarded_ad_is_ready()
        {
            AdsHost.NoFill = true;
            Ads.LoadRewardedInterstitial();
            bool? rewarded = null;
            // The callback runs with false before ShowRewardedInterstitial returns, since the
            // asserts follow it directly.
            AdvertManager.Instance.ShowRewardedInterstitial(result => rewarded = result);
            Assert.False(rewarded);
            Assert.Null(AdsHost.OpenAd);
        }
    }
}

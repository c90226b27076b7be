// InHouseAdsManager and InHouseBanner against the promotion server, run in-process.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Ads.InHouse;
using Xunit;
using static Inspector;

// One engine run and one manager for the class: a destroyed manager stays disposed for the process.
public sealed class InHouseFixture : IDisposable
{
    /// <summary>
    /// The promotion target the served catalogue gives for these banners; both the loaded data and
    /// the click output are compared with it.
    /// </summary>
    public const string Target = "https://store.example/apps/com.velravel.blocks";
    public readonly PromotionServer.Server Server;
    public InHouseBanner Banner;

    public InHouseFixture()
    {
        // Serves catalogue.json from the test output folder on a free loopback port.
        Server = new PromotionServer.Server("http://127.0.0.1:" + FreePort() + "/",
            Path.Combine(AppContext.BaseDirectory, "catalogue.json"));
        Server.Start();
        // The manager finds the server through this variable; the failure test points it at an
        // unused port and then restores it.
        Environment.SetEnvironmentVariable("PROMOTION_SERVER_URL", Server.Prefix);
        EngineHost.Reset();
        // The running app's identifier and the Android platform are set before Start.
        EngineHost.SetApplication("com.velravel.rings", RuntimePlatform.Android);
        EngineHost.RegisterScene(0, "Empty", () => { });
        // Scene 1 is loaded only by the banner test; its builder stores the banner and sets its
        // private ad size.
        EngineHost.RegisterScene(1, "Banner", () =>
        {
            Banner = new GameObject("Banner").AddComponent<InHouseBanner>();
            Set(Banner, "_adSize", AdSize.LargeMobileBanner);
        });
        EngineHost.Start();
    }

    public static int FreePort()
    {
        // Port 0 lets the OS choose a free port; the listener is stopped so the number is left
        // unbound for the caller.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        // Stops the server and clears the variable that points to it.
        Server.Dispose();
        Environment.SetEnvironmentVariable("PROMOTION_SERVER_URL", null);
    }
}

public class InHouseTests : IClassFixture<InHouseFixture>
{
    private readonly InHouseFixture _fixture;

    public InHouseTests(InHouseFixture fixture)
    {
        _fixture = fixture;
    }

    private static InHouseAdsManager Manager
    {
        get { return InHouseAdsManager.Instance; }
    }

    /// <summary>
    /// Steps the engine every 5 ms so web request callbacks are delivered, until the condition
    /// holds or 10 s pass; a timeout returns quietly and leaves the caller's asserts to fail.
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Thread.Sleep(5);
            EngineHost.Step();
        }
    }

    // Loads one size for the game; the failure message, or null with the loaded banner.
    private static string Load(string gameId, AdSize size, out AdBannerData? loaded)
    {
        // The private game identifier picks which catalogue entry the server answers with.
        Set(Manager, "_gameIdentifier", gameId);
        string failure = null;
        AdBannerData? banner = null;
        UnityAction<AdBannerData> onLoaded = data => banner = data;
        UnityAction<string> onFailed = message => failure = message;
        // Listeners are added only around this load, so events from other loads can't write these
        // locals.
        Manager.OnAdLoadedEvent.AddListener(onLoaded);
        Manager.OnAdFailedToLoadEvent.AddListener(onFailed);
        Manager.LoadAd(size);
        RunUntil(() => banner != null || failure != null);
        Manager.OnAdLoadedEvent.RemoveListener(onLoaded);
        Manager.OnAdFailedToLoadEvent.RemoveListener(onFailed);
        loaded = banner;
        return failure;
    }

    [Fact]
    public void APromotionLoadsWithItsImageAndTarget()
    {
        Assert.Null(Load("com.velravel.rings", AdSize.MediumRectangle, out AdBannerData? banner));
        // The loaded banner is kept for its size, so the manager reports that size ready.
        Assert.True(Manager.IsAdReady(AdSize.MediumRectangle));
        Assert.Equal(InHouseFixture.Target, banner.Value.Url);
        // 300x250 is the medium rectangle size.
        Assert.Equal((300, 250), (banner.Value.Texture2D.width, banner.Value.Texture2D.height));
    }

    /// <summary>
    /// Rows: an unknown game, a known game with nothing to show, a server that isn't listening, and
    /// an id that makes the server send a PNG instead of JSON.
    /// </summary>
    [Theory]
    [InlineData("com.velravel.unknown", true, "Unknown game: com.velravel.unknown")]
    [InlineData("com.velravel.blocks", true, "No inventory.")]
    [InlineData("com.velravel.rings", false, "Cannot connect to destination host")]
    [InlineData("banners/320x50.png", true, "The server response could not be deserialize.")] // a reply that is not JSON
    public void AFailedLoadRaisesItsReason(string gameId, bool serverUp, string reason)
    {
        if (!serverUp)
        {
            // A free port nobody listens on, so the connection itself fails.
            Environment.SetEnvironmentVariable("PROMOTION_SERVER_URL", "http://127.0.0.1:" + InHouseFixture.FreePort() + "/");
        }
        try
        {
            Assert.Equal(reason, Load(gameId, AdSize.MobileLeaderboard, out AdBannerData? banner));
            Assert.Null(banner);
        }
        finally
        {
            // Restored in finally because the fixture and its server are shared by the whole
            // class.
            Environment.SetEnvironmentVariable("PROMOTION_SERVER_URL", _fixture.Server.Prefix);
        }
    }

    [Fact]
    public void ABannerShowsOnlyItsSizeAndOpensItsTargetOnClick()
    {
        Set(Manager, "_gameIdentifier", "com.velravel.rings");
        // Loaded additively, so the empty start scene and the manager stay.
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
        // Waits until the banner exists and shows the texture it loaded for its own size.
        RunUntil(() => _fixture.Banner != null && _fixture.Banner.GetComponent<RawImage>().texture != null);
        RawImage image = _fixture.Banner.GetComponent<RawImage>();
        Texture texture = image.texture;
        Assert.Equal((320, 100), (texture.width, texture.height));
        // 3.2 is 320 / 100, the texture's width over its height.
        Assert.Equal(3.2f, _fixture.Banner.GetComponent<AspectRatioFitter>().aspectRatio);
        // A load of another size leaves the banner's texture alone, while a new load of its own
        // size swaps in a new texture of the same size.
        Load("com.velravel.rings", AdSize.MediumRectangle, out _);
        Assert.Same(texture, image.texture);
        Load("com.velravel.rings", AdSize.LargeMobileBanner, out _);
        Assert.NotSame(texture, image.texture);
        Assert.Equal((320, 100), (image.texture.width, image.texture.height));
        // The click's output goes to Console, which is captured here and restored even if Execute
        // throws.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            ExecuteEvents.Execute(_fixture.Banner.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains(InHouseFixture.Target, output.ToString());
    }
}

// The common library's one short example: an InHouseBanner shows the studio's promotion for this game
// and opens its target when clicked. Start the promotion server first (see the README).
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Ads.InHouse;

public static class Program
{
    public static int Main()
    {
        EngineHost.SetApplication("com.velravel.rings", RuntimePlatform.Android);
        InHouseBanner banner = null;
        EngineHost.RegisterScene(0, "Example", () =>
        {
            // As the scene would hold it: a banner of one size; its RawImage, Button and AspectRatioFitter
            // come with it, and OnValidate fills its references once the scene is built.
            banner = new GameObject("In House Banner").AddComponent<InHouseBanner>();
            typeof(InHouseBanner).GetField("_adSize", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(banner, AdSize.LargeMobileBanner);
        });
        EngineHost.Start();

        string failure = null;
        InHouseAdsManager.Instance.OnAdFailedToLoadEvent.AddListener(message => failure = message);
        RawImage image = banner.GetComponent<RawImage>();
        Stopwatch clock = Stopwatch.StartNew();
        while (image.texture == null && failure == null && clock.Elapsed.TotalSeconds < 10)
        {
            Thread.Sleep(10);
            EngineHost.Step();
        }
        if (image.texture == null)
        {
            Console.WriteLine("The banner did not load: " + (failure ?? "no answer within 10 s") +
                " (is the promotion server running?)");
            return 1;
        }

        Console.WriteLine("Banner loaded for " + Application.identifier + ": image " + image.texture.width + "x" +
            image.texture.height + ", aspect ratio " + banner.GetComponent<AspectRatioFitter>().aspectRatio);
        Console.WriteLine("Clicking the banner:");
        ExecuteEvents.Execute(banner.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        return 0;
    }
}

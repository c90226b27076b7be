// Stands in for the device's screen: prints, after each command, what the player would see of the game.
using System;
using System.Collections.Generic;
using GoogleMobileAds;
using Rewired;
using Rewired.ComponentControls;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Ads.Admob;
using static Inspector;

/// <summary>
/// Each Print writes one text snapshot: the loaded scene names, one line per notable object under
/// the active roots, then ad, controls and time-scale status, and a closing blank line.
/// </summary>
internal static class GameScreen
{
    public static void Print()
    {
        List<string> scenes = new List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).isLoaded)
            {
                scenes.Add(SceneManager.GetSceneAt(i).name);
            }
        }

        Console.WriteLine("scenes: " + string.Join(", ", scenes));
        foreach (GameObject root in EngineHost.RootGameObjects())
        {
            // An inactive root hides its whole subtree, so nothing beneath it is described.
            if (root.activeSelf)
            {
                Describe(root.transform);
            }
        }

        if (AdsHost.OpenAd != null)
        {
            Console.WriteLine("ad: " + AdsHost.OpenAd);
        }

        List<string> ready = new List<string>();
        // These are private field names on the ad manager, read through Inspector.Get. If either
        // field is renamed, Get throws MissingFieldException here.
        if (Loaded("_interstitialAd")) ready.Add("interstitial");
        if (Loaded("_rewardedInterstitialAd")) ready.Add("rewarded");
        Console.WriteLine("ads ready: " + (ready.Count > 0 ? string.Join(", ", ready) : "none"));

        List<string> maps = new List<string>();
        // Player 0's maps are checked once for each eOption value. Both can show at once, and if
        // neither is enabled the line prints "none".
        if (InputHost.IsMapEnabled(0, (int) eOption.KeyboardAndMouse)) maps.Add("keyboard");
        if (InputHost.IsMapEnabled(0, (int) eOption.GamepadAndTouch)) maps.Add("touch");
        Console.WriteLine("controls: " + (maps.Count > 0 ? string.Join(", ", maps) : "none"));
        // The line is printed only when the time scale differs from 1; a scale of 0 prints "time
        // scale: 0".
        if (Time.timeScale != 1.0f)
        {
            Console.WriteLine("time scale: " + Time.timeScale);
        }

        Console.WriteLine();
    }

    // Depth first over active objects, so the lines keep the scene's order.
    private static void Describe(Transform transform)
    {
        GameObject go = transform.gameObject;
        string name = go.name;
        // Visibility is worked out once per object. It gates the text, button, toggle, joystick
        // and pie lines. The plane, camera, ring, decor and explanation lines print even under a
        // transparent canvas group.
        bool visible = Visible(transform);
        TextMeshProUGUI proText = go.GetComponent<TextMeshProUGUI>();
        Text text = go.GetComponent<Text>();
        // A label whose colour alpha is 0 counts as unseen. When an object has both text types,
        // the TextMeshPro one wins.
        if (visible && proText != null && proText.color.a > 0.0f)
        {
            Console.WriteLine("text " + name + ": " + proText.text);
        }
        else if (visible && text != null && text.color.a > 0.0f)
        {
            Console.WriteLine("text " + name + ": " + text.text);
        }

        Selectable selectable = go.GetComponent<Selectable>();
        if (visible && selectable != null && selectable.IsInteractable())
        {
            Toggle toggle = selectable as Toggle;
            // A toggle adds its state and its graphic's colour in hex. For example, a colour of
            // (0.2, 0.8, 0.2) prints #33CC33.
            Console.WriteLine(toggle == null ? "button " + name
                : "toggle " + name + ": " + (toggle.isOn ? "on " : "off ") + Hex(go.GetComponent<Graphic>().color));
        }

        if (visible && go.GetComponent<TouchJoystick>() != null && TakesInput(transform))
        {
            Console.WriteLine("joystick " + name);
        }

        PlaneController plane = go.GetComponent<PlaneController>();
        if (plane != null)
        {
            // This line needs an AudioSource and a Rigidbody on the plane object and a Propeller
            // somewhere beneath it; otherwise the chained member access fails.
            AudioClip clip = go.GetComponent<AudioSource>().clip;
            // Roll goes through Signed, so a slight bank reads as -10.0 rather than 350.0.
            Console.WriteLine("plane: " + plane.Status + " " + Position(transform) + " speed " + go.GetComponent<Rigidbody>().velocity.magnitude.ToString("0.0")
                + " roll " + Signed(transform.localEulerAngles.z).ToString("0.0") + " engine " + (clip != null ? clip.name : "none")
                + " propeller " + go.GetComponentInChildren<Propeller>().transform.localEulerAngles.z.ToString("0"));
        }

        if (go.GetComponent<FollowCamera>() != null)
        {
            Console.WriteLine("camera: " + Position(transform));
        }

        Ring ring = go.GetComponent<Ring>();
        if (ring != null && ring.Indicator.gameObject.activeSelf)
        {
            Console.WriteLine("lit: " + name);
        }

        RotationTween decor = go.GetComponent<RotationTween>();
        if (decor != null)
        {
            // The dot product with the rotation axis picks the Euler component about that axis.
            // For example, axis up and angles (0, 45, 0) print 45°.
            float turn = Vector3.Dot(transform.localEulerAngles, (Vector3) Get(decor, "_rotationAxis"));
            Console.WriteLine("decor " + name + ": " + turn.ToString("0") + "°");
        }

        ControlsExplanationTween explanation = go.GetComponent<ControlsExplanationTween>();
        if (explanation != null)
        {
            // The tween's private fields are read by name through Inspector.Get, so renaming any
            // of them breaks this line at run time, not at compile time.
            Console.WriteLine("explanation " + name + ": border " + ((Image) Get(explanation, "_border")).color.a.ToString("0.00")
                + " stick " + ((RectTransform) Get(explanation, "_topStick")).localPosition.y.ToString("0.0")
                + " plane " + Signed(((RectTransform) Get(explanation, "_topPlane")).localEulerAngles.z).ToString("0.0"));
        }

        if (visible && go.GetComponent<PieTimer>() != null)
        {
            Console.WriteLine("pie " + name + ": " + go.GetComponent<Image>().fillAmount.ToString("0.00"));
        }

        // Children are visited in sibling order, depth first. Each child is entered only if it is
        // active itself; its ancestors were already checked on the way down.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                Describe(transform.GetChild(i));
            }
        }
    }

    // Seen only when no canvas group above (or on) it is transparent.
    private static bool Visible(Transform transform)
    {
        // Walks from the object up to the root. Any group with alpha at or below 0 hides the
        // object, whatever the groups nearer to it say.
        for (Transform t = transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha <= 0.0f)
            {
                return false;
            }
        }

        return true;
    }

    private static bool TakesInput(Transform transform)
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.interactable)
            {
                return false;
            }
        }

        return true;
    }

    private static bool Loaded(string adField)
    {
        // A null field value casts to null and gives false instead of throwing.
        ShowableAd ad = (ShowableAd) Get(AdmobAdsManager.Instance, adField);
        return ad != null && ad.IsLoaded();
    }

    private static string Position(Transform transform)
    {
        Vector3 p = transform.position;
        return "(" + p.x.ToString("0.0") + ", " + p.y.ToString("0.0") + ", " + p.z.ToString("0.0") + ")";
    }

    private static float Signed(float angle)
    {
        // Maps Unity's 0 to 360 Euler angles onto -180 to 180. For example, 350 gives -10, while
        // 180 itself stays 180.
        return angle > 180.0f ? angle - 360.0f : angle;
    }

    private static string Hex(Color colour)
    {
        // Each 0 to 1 channel is scaled to 0 to 255 and rounded, and alpha is left out. For
        // example, 0.5 gives 127.5, which Math.Round takes to the even 128, printed as 80.
        return "#" + ((int) Math.Round(colour.r * 255)).ToString("X2") + ((int) Math.Round(colour.g * 255)).ToString("X2")
            + ((int) Math.Round(colour.b * 255)).ToString("X2");
    }
}

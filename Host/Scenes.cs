// Stands in for the Unity editor's saved scenes of the build: each builder makes what its scene file holds.
using Cinemachine;
using DG.Tweening;
using Rewired.ComponentControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Every scene's objects are built in code, and their serialized fields are filled through
/// Inspector.Set by name. A renamed field in a game script therefore fails here with
/// MissingFieldException when its scene is built.
/// </summary>
internal static class Scenes
{
    /// <summary>
    /// These are the two toggle colours: each toggle's image starts in one of them, and its
    /// ColourSwitch is given both.
    /// </summary>
    private static readonly Color On = new Color(0.2f, 0.8f, 0.2f, 1.0f);
    private static readonly Color Off = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    public static void Register()
    {
        // The indices are build indices and must agree with eScene, where Level1 is 3.
        EngineHost.RegisterScene(0, "MainMenu", MainMenu);
        EngineHost.RegisterScene(1, "Loading", Loading);
        EngineHost.RegisterScene(2, "SharedBackground", SharedBackground);
        // Level1 flies straight; Level2 climbs after its second ring.
        EngineHost.RegisterScene(3, "Level1", () => Level(new Vector3(0, 5, 60), new Vector3(0, 5, 80), new Vector3(0, 5, 100)));
        EngineHost.RegisterScene(4, "Level2", () => Level(new Vector3(0, 5, 60), new Vector3(0, 5, 80),
            new Vector3(0, 9, 110), new Vector3(0, 9, 140)));
    }

    private static void MainMenu()
    {
        Transform canvas = Canvas("MainMenuCanvas");
        Text("Title", canvas, "Rings");
        Text("Hint", canvas, "Press 0 to play, 1 for options");
        // Enabled before the label, so the label shows the reset count.
        Ui("ResetLifeCount", canvas).AddComponent<ResetLifeCount>();
        Text("LifeCount", canvas, "").gameObject.AddComponent<LifeCount>();

        GameObject options = Ui("OptionsMenu", canvas);
        Text("OptionsTitle", options.transform, "Controls");
        Set(options.AddComponent<ControlsChoiceTween>(), "_delayBetweenEachExplanationSequence", 1.0f,
            "_defaultControlsExplanationTween", Explanation("DefaultExplanation", options.transform, false),
            "_reverseControlsExplanationTween", Explanation("ReverseExplanation", options.transform, true));
        GameObject choice = Ui("ControlsChoice", options.transform);
        // The touch toggle is the on state and starts off; the keyboard toggle starts on. The
        // choice is kept under the PlayerPrefs key "ControlsOption".
        Set(choice.AddComponent<TwoStatesPlayerPrefsToggle>(), "_onStateToggle", Toggle("TouchControlsToggle", choice.transform, false),
            "_offStateToggle", Toggle("KeyboardControlsToggle", choice.transform, true), "_playerPrefsKey", "ControlsOption");
        // The listener is taken from the ControlsChoiceTween added above, so the button has to be
        // wired after that component exists.
        Button<Button>("SaveButton", options.transform).onClick.AddListener(options.GetComponent<ControlsChoiceTween>().SaveButtonClicked);
        // The panel is built while active, so the components above are added to an active object,
        // and then it is hidden. The input handler below receives it as a reference.
        options.SetActive(false);

        Set(new GameObject("MainMenuInputHandler").AddComponent<MainMenuInputHandler>(), "_optionsMenu", options);
    }

    private static void Loading()
    {
        Transform canvas = Canvas("LoadingCanvas");
        // The loading canvas starts fully transparent and neither takes input nor blocks raycasts.
        CanvasGroup group = canvas.gameObject.AddComponent<CanvasGroup>();
        group.alpha = 0.0f;
        group.interactable = group.blocksRaycasts = false;
        Text("LoadingText", canvas, "Loading...");
        canvas.gameObject.AddComponent<LoadingCanvas>();
    }

    private static void SharedBackground()
    {
        Obj("Sky", null, new Vector3(0, 100, 0));
        Obj("Hills", null, new Vector3(0, 0, 300));
        // The windmill is given 30 for _rpm about its own up axis; the clouds are given 2 about
        // world up.
        Decor("Windmill", new Vector3(-30, 0, 70), 30.0f, Space.Self);
        Decor("Clouds", new Vector3(0, 80, 0), 2.0f, Space.World);
    }

    private static void Level(params Vector3[] ringPositions)
    {
        // The collider is 2000 by 2000 and 1 thick. Because its object sits at -0.5, its top face
        // lies at y = 0.
        Obj("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);

        GameObject plane = Obj("Plane", null, new Vector3(0, 5, 0));
        // The plane's box is 2 wide, 0.5 tall and 2 long, centred at height 5.
        plane.AddComponent<BoxCollider>().size = new Vector3(2.0f, 0.5f, 2.0f);
        PlaneController planeController = plane.AddComponent<PlaneController>();
        planeController.lowSpeed = 10.0f;
        planeController.hiSpeed = 20.0f;
        planeController.horSens = 20.0f;
        planeController.verSens = 1.0f;
        planeController.engineLowSpeedSound = Clip("EngineLow");
        planeController.engineHighSpeedSound = Clip("EngineHigh");
        planeController.engineFailSound = Clip("EngineFail");
        planeController.crashSound = Clip("Crash");
        // The propellers sit 1.5 to either side of the plane's centre and 1 ahead of it, as its
        // children.
        Propeller("PropellerLeft", plane, -1.5f);
        Propeller("PropellerRight", plane, 1.5f);

        GameObject mainCamera = Obj("Main Camera", null, new Vector3(0, 10, -10));
        mainCamera.AddComponent<Camera>();
        // The target is set after AddComponent, so FollowCamera's OnEnable finds no target and
        // skips its snap. The start point (0, 10, -10) is already the trailing point for a plane
        // at (0, 5, 0) facing +z: 10 back and 5 up with the default distance and height.
        Set(mainCamera.AddComponent<FollowCamera>(), "_target", plane.transform);
        CinemachineVirtualCamera virtualCamera = Obj("CM FollowCamera", null, new Vector3(0, 10, -10)).AddComponent<CinemachineVirtualCamera>();

        Ring[] rings = new Ring[ringPositions.Length];
        for (int i = 0; i < rings.Length; i++)
        {
            // Rings are named from 1 in the order given, and the same order reaches the controller
            // through _rings.
            rings[i] = Ring("Ring" + (i + 1), ringPositions[i]);
        }

        Transform hud = Canvas("HUD");
        // Stats starts visible. Touch controls, countdown, failure and completion start at alpha
        // 0, so Group also makes them non-interactable and lets raycasts through.
        CanvasGroup stats = Group("Stats", hud, 1.0f);
        Text("TimerText", stats.transform, "00:00.000").gameObject.AddComponent<TimerText>();
        Text("RingCount", stats.transform, "").gameObject.AddComponent<RingCount>();
        Text("LifeCount", stats.transform, "").gameObject.AddComponent<LifeCount>();

        CanvasGroup touch = Group("TouchControls", hud, 0.0f);
        GameObject joystick = Ui("TouchJoystick", touch.transform);
        joystick.AddComponent<TouchJoystick>();
        joystick.AddComponent<TouchJoystickSettings>();

        CanvasGroup countdown = Group("Countdown", hud, 0.0f);
        TextMeshProUGUI countdownText = Text("CountdownText", countdown.transform, "3");
        IntroSequence intro = Set(countdown.gameObject.AddComponent<IntroSequence>(), "_countdownStart", 3,
            "_countDownCanvasGroup", countdown, "_touchControllerCanvasGroup", touch,
            "_countdownTextRectTransform", countdownText.GetComponent<RectTransform>(), "_countdownText", countdownText);
        // No AudioSource is added here, so it must come with the IntroSequence component. The same
        // holds for LevelFailedSequence and RingTrigger below.
        intro.GetComponent<AudioSource>().clip = Clip("Beep");

        CanvasGroup failed = Group("LevelFailed", hud, 0.0f);
        Text("FailedText", failed.transform, "Level failed");
        Button<RetryButton>("RetryButton", failed.transform);
        LevelFailedSequence failedSequence = Set(failed.gameObject.AddComponent<LevelFailedSequence>(),
            "_levelFailedCanvasGroup", failed, "_touchControllerCanvasGroup", touch);
        failedSequence.GetComponent<AudioSource>().clip = Clip("LevelFailed");

        CanvasGroup complete = Group("LevelComplete", hud, 0.0f);
        Text("CompleteText", complete.transform, "Level complete!");
        LevelCompletionStats completionStats = Text("CompletionTime", complete.transform, "Time: {0}").gameObject.AddComponent<LevelCompletionStats>();
        Button<NextLevelButton>("NextLevelButton", complete.transform);
        // Unlike the failure sequence, completion is also handed the stats group and the
        // completion label.
        Set(complete.gameObject.AddComponent<LevelCompleteSequence>(), "_statsCanvasGroup", stats, "_touchControllerCanvasGroup", touch,
            "_levelCompleteScreenCanvasGroup", complete, "_levelCompletionStats", completionStats);

        // The pie is the popup itself: running out hides it and goes to the main menu.
        GameObject saveMe = Ui("SaveMePopup", hud);
        Image pie = saveMe.AddComponent<Image>();
        pie.color = On;
        pie.fillAmount = 1.0f;
        // The fill starts at 1 in the On green. The timer is given 5 as its duration, 0 as its
        // target fill and red as its target colour.
        Set(saveMe.AddComponent<PieTimer>(), "_tweenDuration", 5.0f, "_targetFillAmount", 0.0f, "_targetColour", new Color(1, 0, 0, 1));
        Text("SaveMeText", saveMe.transform, "Save me?");
        Button<SaveMeButton>("SaveMeButton", saveMe.transform);
        // The popup is hidden when built, and GameScreen only visits active objects, so its pie is
        // not printed until the popup is activated.
        saveMe.SetActive(false);

        // Last of the roots, so it outlives the others' OnDisable when the level unloads.
        Set(new GameObject("LevelController").AddComponent<LevelController>(), "_introSequence", intro, "_levelFailedSequence", failedSequence, "_planeController", planeController,
            "_virtualFollowCamera", virtualCamera, "_saveMePopup", saveMe, "_rings", rings);
    }

    private static Propeller Propeller(string name, GameObject plane, float x)
    {
        return Set(Obj(name, plane.transform, new Vector3(x, 0, 1)).AddComponent<Propeller>(), "_speed", 900.0f);
    }

    // A lit ring shows its indicators and takes the plane through its trigger; the controller lights them one by one.
    private static Ring Ring(string name, Vector3 position)
    {
        GameObject ring = Obj(name, null, position);
        GameObject indicators = Obj("Indicators", ring.transform);
        // The indicators start hidden and the trigger box disabled. GameScreen reports a ring as
        // lit from the active flag of the ring's Indicator.
        indicators.SetActive(false);
        GameObject trigger = Obj("Trigger", ring.transform);
        BoxCollider box = trigger.AddComponent<BoxCollider>();
        // The trigger is a 6 by 6 opening, 1 deep. As a trigger it reports overlaps instead of
        // blocking the plane.
        box.size = new Vector3(6, 6, 1);
        box.isTrigger = true;
        box.enabled = false;
        trigger.AddComponent<RingTrigger>().GetComponent<AudioSource>().clip = Clip("RingPassed");
        return ring.AddComponent<Ring>();
    }

    private static ControlsExplanationTween Explanation(string name, Transform parent, bool isReverse)
    {
        GameObject panel = Ui(name, parent);
        Image border = Ui("Border", panel.transform).AddComponent<Image>();
        // The border starts fully transparent.
        border.color = new Color(1, 1, 1, 0);
        return Set(panel.AddComponent<ControlsExplanationTween>(), "_isReverse", isReverse,
            "_delayBetweenResetAndBorderFadeOut", 0.5f, "_delayBetweenBorderFadeInAndBeginningOfSequence", 0.5f,
            "_border", border, "_borderTweenEase", Ease.InOutQuad, "_borderTweenDuration", 0.5f,
            "_topStick", Rect("TopStick", panel), "_bottomStick", Rect("BottomStick", panel), "_yStickTranslation", 20.0f,
            "_stickTweenEase", Ease.InOutQuad, "_stickTweenDuration", 0.5f,
            "_topPlane", Rect("TopPlane", panel), "_bottomPlane", Rect("BottomPlane", panel), "_zPlaneRotation", 30.0f,
            "_planeTweenEase", Ease.InOutQuad, "_planeTweenDelay", 0.1f, "_planeTweenDuration", 0.5f);
    }

    private static Toggle Toggle(string name, Transform parent, bool isOn)
    {
        GameObject go = Ui(name, parent);
        Image image = go.AddComponent<Image>();
        image.color = isOn ? On : Off;
        Toggle toggle = go.AddComponent<Toggle>();
        // isOn is set before the listener is added, so ColourSwitch is not called for the starting
        // state; the image colour above is set by hand to match.
        toggle.isOn = isOn;
        ColourSwitch colourSwitch = Set(go.AddComponent<ColourSwitch>(), "_graphics", image, "_onColour", On, "_offColour", Off);
        toggle.onValueChanged.AddListener(colourSwitch.ChangeColour);
        return toggle;
    }

    private static void Decor(string name, Vector3 position, float rpm, Space space)
    {
        Set(Obj(name, null, position).AddComponent<RotationTween>(), "_space", space, "_rotationAxis", Vector3.up, "_rpm", rpm);
    }

    private static GameObject Obj(string name, Transform parent, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        // worldPositionStays is false and localPosition follows, so the position is relative to
        // the parent. A null parent makes the object a root, and the position is then in world
        // space.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    private static GameObject Ui(string name, Transform parent)
    {
        // Creating the object with a RectTransform gives it a UI transform in place of a plain
        // Transform from the start.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    private static RectTransform Rect(string name, GameObject parent)
    {
        return Ui(name, parent.transform).GetComponent<RectTransform>();
    }

    private static Transform Canvas(string name)
    {
        GameObject go = Ui(name, null);
        go.AddComponent<Canvas>();
        return go.transform;
    }

    private static CanvasGroup Group(string name, Transform parent, float alpha)
    {
        CanvasGroup group = Ui(name, parent).AddComponent<CanvasGroup>();
        group.alpha = alpha;
        // An alpha of 0 gives a group that is non-interactable and lets raycasts through. Any
        // positive alpha turns both on.
        group.interactable = group.blocksRaycasts = alpha > 0.0f;
        return group;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        TextMeshProUGUI label = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static T Button<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        T component = go.GetComponent<T>();
        // Because Button is added first, Button<Button> finds that Button and returns it. Any
        // other type, such as RetryButton, is added beside the plain Button.
        return component != null ? component : go.AddComponent<T>();
    }

    // A blank placeholder for a sound the art would give.
    private static AudioClip Clip(string name)
    {
        // The clip is a single sample on one channel at 44100 Hz, not streamed.
        return AudioClip.Create(name, 1, 1, 44100, false);
    }
}

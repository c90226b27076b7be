/*
 * Exercises the shared runtime library on the in-process engine host: singleton lifetimes across
 * scene loads, resource-backed configs, UI widgets, following and layout helpers, trigger zones
 * and orientation polling. Each test resets the host, builds its objects in code and drives frames
 * with Step or Run, so assertions see only the frames it advanced. Inspector.Set writes private
 * serialised fields, mostly while an object is still inactive, so its components see them once it
 * is activated. The small types at the top give tests their own singleton and config types,
 * because their statics survive between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Gui.Utils;
using VelraVel.Common.Runtime.Singletons;
using VelraVel.Common.Runtime.Utils;
using Xunit;
using static Inspector;
using Object = UnityEngine.Object;

namespace Tests.Library
{
    // Singleton statics persist per type, so each test has its own types.
    [Singleton(SingletonAttribute.Type.ExistsInScene)]
    public class KeptSingleton : BaseGameobjectSingleton<KeptSingleton>
    {
        /// <summary>
        /// Counters on the instance let the test check that Initialise and CleanUp each ran exactly
        /// once for it.
        /// </summary>
        public int Inits, CleanUps;
        protected override void Initialise() => Inits++;
        protected override void CleanUp() => CleanUps++;
    }

    /// <summary>
    /// DestroyOnLoad keeps this one bound to its scene: after loading B, Instance is the object B
    /// created, not the one from A.
    /// </summary>
    [Singleton(SingletonAttribute.Type.ExistsInScene, DestroyOnLoad = true)]
    public class SceneScopedSingleton : BaseGameobjectSingleton<SceneScopedSingleton>
    {
    }

    /// <summary>
    /// Listing both types lets Instance create a new object when none exists in the scene, as the
    /// test with no scene loaded shows.
    /// </summary>
    [Singleton(SingletonAttribute.Type.ExistsInScene, SingletonAttribute.Type.CreateOnNewGameObject)]
    public class MyTestSingleton : BaseGameobjectSingleton<MyTestSingleton>
    {
        public int Inits;

        // Reads its own Instance while initialising.
        protected override void Initialise()
        {
            // Only the first call checks, and Instance must already be this object while
            // Initialise runs.
            if (Inits++ == 0)
            {
                Assert.Same(this, Instance);
            }
        }
    }

    /// <summary>
    /// The expected load path 'Config/MissingConfig' is the part of the attribute path after
    /// Resources joined with the type name; nothing is there, so Instance throws.
    /// </summary>
    [DefaultResource("Assets/Resources/Config")]
    public class MissingConfig : DefaultResource<MissingConfig>
    {
    }

    /// <summary>
    /// Spaces and a hyphen in the folders before Resources still give 'Config/MissingSpacedConfig'.
    /// </summary>
    [DefaultResource("Assets/My Game-2/Resources/Config")]
    public class MissingSpacedConfig : DefaultResource<MissingSpacedConfig>
    {
    }

    /// <summary>
    /// Without the attribute, Instance returns null instead of throwing.
    /// </summary>
    public class UnattributedConfig : DefaultResource<UnattributedConfig>
    {
    }

    /// <summary>
    /// Gives the menu test a component type of its own derived from BaseInGameMenu.
    /// </summary>
    public class TestMenu : BaseInGameMenu
    {
    }

    public class EngineTests
    {
        /// <summary>
        /// Each test starts from a reset host and registers only the scenes it needs.
        /// </summary>
        public EngineTests() => EngineHost.Reset();

        /// <summary>
        /// Returned inactive and with a RectTransform, so fields can be set before activation wakes
        /// the components.
        /// </summary>
        private static GameObject Inactive(string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Sends the click straight to the object with no event system or raycast, so its position
        /// and layout don't matter.
        /// </summary>
        private static void Click(GameObject go) =>
            ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler);

        [Fact]
        public void Singleton_in_scene_keeps_one_across_loads_and_is_disposed_after_destruction()
        {
            EngineHost.RegisterScene(0, "A", () =>
            {
                new GameObject("First").AddComponent<KeptSingleton>();
                new GameObject("Duplicate").AddComponent<KeptSingleton>();
                new GameObject("Scoped").AddComponent<SceneScopedSingleton>();
            });
            EngineHost.RegisterScene(1, "B", () => new GameObject("Scoped again").AddComponent<SceneScopedSingleton>());
            EngineHost.Start();
            KeptSingleton kept = KeptSingleton.Instance;
            // Of the two KeptSingletons in scene A, the one added first is kept, and it was
            // initialised once.
            Assert.Equal("First", kept.name);
            Assert.Equal(1, kept.Inits);
            Assert.Equal("Scoped", SceneScopedSingleton.Instance.name);

            // The load takes effect on the next Step, so the asserts come after it.
            SceneManager.LoadScene(1);
            EngineHost.Step();
            // Exactly one KeptSingleton remains across all root objects: the duplicate is gone and
            // the kept one was moved to the DontDestroyOnLoad scene instead of unloading with A.
            Assert.Single(EngineHost.RootGameObjects().SelectMany(go => go.GetComponents<KeptSingleton>()));
            Assert.Same(kept, KeptSingleton.Instance);
            Assert.Equal("DontDestroyOnLoad", kept.gameObject.scene.name);
            Assert.Equal("Scoped again", SceneScopedSingleton.Instance.name);

            // Destroy is deferred to the end of the frame; after the Step, CleanUp has run and
            // Instance is cleared.
            Object.Destroy(kept.gameObject);
            EngineHost.Step();
            Assert.Equal(1, kept.CleanUps);
            Assert.Null(KeptSingleton.Instance);
        }

        [Fact]
        public void Singleton_missing_from_scene_is_created_on_a_new_object()
        {
            // No scene is loaded, so this access creates the object, named after the type with
            // spaces between the words, and Initialise runs once.
            MyTestSingleton created = MyTestSingleton.Instance;
            Assert.Equal("My Test Singleton", created.name);
            Assert.Same(created, MyTestSingleton.Instance);
            Assert.Equal(1, created.Inits);
        }

        [Fact]
        public void Default_resources_load_their_json_and_missing_ones_throw_or_are_null()
        {
            // SceneCollection's indices and the life count after ResetLifeCount come from the
            // resource data that DefaultResource loads.
            SceneCollection scenes = SceneCollection.Instance;
            Assert.Equal(new[] { 0, 1, 2 }, new int[] { scenes.MainMenuScene, scenes.LoadingScene, scenes.SharedBackgroundScene });
            Assert.Equal(new[] { 3, 4 }, scenes.LevelScenes.Select(s => s.SceneIndex));
            LifeManager.ResetLifeCount();
            Assert.Equal(3, LifeManager.LifeCount);

            // The message names the type and the resolved path, which is how a missing asset is
            // reported.
            var e = Assert.Throws<ArgumentNullException>(() => MissingConfig.Instance);
            Assert.Contains("Couldn't load asset of type MissingConfig at path 'Config/MissingConfig'", e.Message);
            e = Assert.Throws<ArgumentNullException>(() => MissingSpacedConfig.Instance);
            Assert.Contains("at path 'Config/MissingSpacedConfig'", e.Message);
            Assert.Null(UnattributedConfig.Instance);
        }

        [Fact]
        public void Joystick_drag_gives_a_clamped_value_moves_the_handle_and_hides()
        {
            GameObject go = Inactive("Stick");
            var stick = go.AddComponent<Joystick>();
            var handle = new GameObject("Handle", typeof(RectTransform)).transform;
            handle.SetParent(go.transform, false);
            // The handle is wired while the stick is inactive, so the joystick has it when it
            // wakes.
            Set(stick, "_handleRectTransform", handle);
            go.SetActive(true);
            ((RectTransform)go.transform).sizeDelta = new Vector2(200, 120);
            go.transform.position = new Vector3(100, 100, 0);
            var values = new List<Vector2>();
            stick.OnValueChanged.AddListener(values.Add);

            // The drag lands at (120, 30) from the stick's centre at (100, 100); the expected
            // value (0.894, 0.447) has length 1, so the result is clamped to the unit circle
            // rather than given in pixels.
            var drag = new PointerEventData(null) { position = new Vector2(220, 130) };
            ExecuteEvents.Execute(go, drag, ExecuteEvents.dragHandler);
            Assert.Equal(0.894f, stick.CurrentValue.x, 3);
            Assert.Equal(0.447f, stick.CurrentValue.y, 3);
            // OnValueChanged fired exactly once for the drag, with the final value.
            Assert.Equal(new[] { stick.CurrentValue }, values);
            // The handle moves 60 units in x per unit of value.
            Assert.Equal(60 * stick.CurrentValue.x, handle.localPosition.x, 3);

            // Hiding zeroes the CanvasGroup's alpha and turns off interaction and raycasts; a drag
            // afterwards leaves the value as it was.
            stick.Toggle(false);
            var group = go.GetComponent<CanvasGroup>();
            Assert.False(group.alpha > 0 || group.interactable || group.blocksRaycasts);
            ExecuteEvents.Execute(go, new PointerEventData(null) { position = new Vector2(100, 40) }, ExecuteEvents.dragHandler);
            Assert.Equal(0.894f, stick.CurrentValue.x, 3);
        }

        [Fact]
        public void Switch_click_toggles_with_a_fade_that_ignores_time_scale()
        {
            GameObject go = Inactive("Switch");
            var sw = go.AddComponent<Switch>();
            // The graphics are assigned before activation; after the first frame the on graphic is
            // fully transparent for the off state.
            sw.onGraphic = new GameObject("On").AddComponent<Image>();
            sw.offGraphic = new GameObject("Off").AddComponent<Image>();
            go.SetActive(true);
            EngineHost.Step();
            Assert.Equal(0, sw.onGraphic.canvasRenderer.GetAlpha());
            var changes = new List<bool>();
            sw.onValueChanged.AddListener(changes.Add);

            // With time scale 0 the fade still advances on the next frame, so it runs on unscaled
            // time; after 0.1 s more it has finished.
            Time.timeScale = 0;
            Click(go);
            EngineHost.Step();
            Assert.InRange(sw.onGraphic.canvasRenderer.GetAlpha(), 0.1f, 0.9f);
            EngineHost.Run(0.1f);
            Assert.Equal(1, sw.onGraphic.canvasRenderer.GetAlpha());
            Assert.Equal(0, sw.offGraphic.canvasRenderer.GetAlpha());

            // A non-interactable switch ignores clicks: it stays on and no second change is
            // reported.
            sw.interactable = false;
            Click(go);
            Assert.True(sw.isOn);
            Assert.Equal(new[] { true }, changes);
        }

        [Fact]
        public void In_game_menu_closes_on_a_tap_outside_only_after_its_opening_frame()
        {
            GameObject go = Inactive("Menu");
            var menu = go.AddComponent<TestMenu>();
            var group = go.GetComponent<CanvasGroup>();
            // The menu starts hidden with its group off and hides on input outside the listed
            // rect, a 100x100 box centred on the origin.
            group.alpha = 0;
            group.interactable = group.blocksRaycasts = false;
            ((RectTransform)go.transform).sizeDelta = new Vector2(100, 100);
            Set(menu, "_hideWhenInputOutside", true, "_canvasGroup", group,
                "_checkListRectTransforms", new[] { (RectTransform)go.transform });
            go.SetActive(true);

            // Toggle opens the menu, and a press outside in the frame after opening is ignored, so
            // the tap that opened it cannot also close it.
            menu.Toggle();
            Assert.True(menu.IsShowing);
            EngineHost.SetMouseButton(0, true, new Vector2(300, 300));
            EngineHost.Step();
            Assert.True(menu.IsShowing);
            // (10, -10) lies inside the box, so the menu stays open.
            EngineHost.SetMouseButton(0, true, new Vector2(10, -10));
            EngineHost.Step();
            Assert.True(menu.IsShowing);
            EngineHost.SetMouseButton(0, true, new Vector2(300, 300));
            EngineHost.Step();
            Assert.False(menu.IsShowing);
        }

        [Fact]
        public void Canvas_toggle_switches_its_group_at_once_without_an_animator()
        {
            GameObject go = Inactive("Panel");
            var toggle = go.AddComponent<CanvasToggle>();
            var group = go.GetComponent<CanvasGroup>();
            Set(toggle, "_canvasGroup", group);
            go.SetActive(true);

            // No Animator is attached, so each Toggle sets alpha, interactable and blocksRaycasts
            // within the call, with no Step.
            toggle.Toggle();
            Assert.True(toggle.IsShowing);
            Assert.True(group.alpha == 1 && group.interactable && group.blocksRaycasts);
            toggle.Toggle();
            Assert.False(toggle.IsShowing);
            Assert.False(group.alpha > 0 || group.interactable || group.blocksRaycasts);
        }

        [Fact]
        public void Match_font_size_divides_the_best_fit_by_the_root_scale_rounding_up()
        {
            var root = new GameObject("Canvas", typeof(RectTransform));
            // Reference size 31 at a root canvas scale of 2 gives 15.5, which the target rounds up
            // to 16 after one frame.
            root.AddComponent<Canvas>().scaleFactor = 2;
            var reference = new GameObject("Reference").AddComponent<Text>();
            reference.fontSize = 31;
            GameObject go = Inactive("Target");
            go.transform.SetParent(root.transform);
            Set(go.AddComponent<MatchFontSize>(), "_referenceText", reference);
            go.SetActive(true);

            EngineHost.Step();
            Assert.Equal(16, go.GetComponent<Text>().fontSize);
        }

        [Fact]
        public void Unparent_and_follow_keeps_its_world_position_and_follows()
        {
            var parent = new GameObject("Player").transform;
            parent.position = new Vector3(10, 0, 0);
            // The label's local (0, 2, 0) under a parent turned 90 degrees about z sits at world
            // (8, 0, 0), and unparenting on the first frame keeps that position.
            parent.rotation = Quaternion.Euler(0, 0, 90);
            var label = new GameObject("Label").transform;
            label.SetParent(parent, false);
            label.localPosition = new Vector3(0, 2, 0);
            label.gameObject.AddComponent<UnparentAndFollow>();

            EngineHost.Step();
            Assert.Null(label.parent);
            Assert.True(label.position == new Vector3(8, 0, 0));
            // Moving the parent to (20, 0, 5) moves the label by the same offset (-2, 0, 0), to
            // (18, 0, 5), on the next frame; Vector3's == tolerates the float error from the
            // rotation.
            parent.position = new Vector3(20, 0, 5);
            EngineHost.Step();
            Assert.True(label.position == new Vector3(18, 0, 5));
        }

        [Fact]
        public void Layout_listener_reports_dimension_and_child_changes()
        {
            var go = new GameObject("Layout", typeof(RectTransform));
            var listener = go.AddComponent<LayoutListener>();
            // This Step lets start-up pass before the listeners are added, so only the changes
            // below are recorded.
            EngineHost.Step();
            var events = new List<string>();
            listener.OnDimensionsChanged.AddListener(rt => events.Add("size " + rt.sizeDelta.x));
            listener.OnChildHierarchyChanged.AddListener(rt => events.Add("children " + rt.childCount));

            ((RectTransform)go.transform).sizeDelta = new Vector2(50, 20);
            var child = new GameObject("Child").transform;
            child.SetParent(go.transform);
            child.SetParent(null);
            // The events are raised inside the calls themselves, since no Step runs before the
            // assert.
            Assert.Equal(new[] { "size 50", "children 1", "children 0" }, events);
        }

        [Fact]
        public void Trigger_zone_raises_enter_stay_exit_and_collider_state_changes_once()
        {
            TriggerZone zone = null;
            Rigidbody body = null;
            EngineHost.RegisterScene(0, "Zone", () =>
            {
                var z = new GameObject("Zone");
                // The zone's 2x2x2 box spans x from -1 to 1, and the mover starts at x = -3 moving
                // at 50 units per second, so it passes right through within 0.1 s.
                z.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
                zone = z.AddComponent<TriggerZone>();
                body = new GameObject("Mover").AddComponent<Rigidbody>();
                body.gameObject.AddComponent<BoxCollider>();
                body.transform.position = new Vector3(-3, 0, 0);
                body.velocity = new Vector3(50, 0, 0);
            });
            EngineHost.Start();
            // TriggerZone makes its collider a trigger by itself.
            Assert.True(zone.Collider.isTrigger);
            var log = new List<string>();
            zone.OnTriggerEntered.AddListener((z, c) => log.Add("enter " + c.name));
            zone.OnTriggerStayed.AddListener((z, c) => log.Add("stay"));
            zone.OnTriggerExited.AddListener((z, c) => log.Add("exit"));
            zone.OnTriggerColliderStateChanged.AddListener((z, on) => log.Add(on ? "on" : "off"));

            EngineHost.Run(0.1f);
            Assert.Equal(new[] { "enter Mover", "stay", "stay", "exit" }, log);
            log.Clear();
            // Parked at rest inside the box, the mover enters again on the next step.
            body.velocity = Vector3.zero;
            body.transform.position = Vector3.zero;
            EngineHost.Step();
            // Repeated DisableCollider and ResetCollider calls raise one off and one on; disabling
            // also reports the mover's exit.
            zone.DisableCollider();
            zone.DisableCollider();
            EngineHost.Step();
            zone.ResetCollider();
            zone.ResetCollider();
            Assert.Equal(new[] { "enter Mover", "off", "exit", "on" }, log);
        }

        [Fact]
        public void System_event_raises_an_orientation_change_once_by_polling_even_when_paused()
        {
            // The orientation is set before UnitySystemEvent is first used, so Portrait is never
            // reported as a change.
            EngineHost.SetDeviceOrientation(DeviceOrientation.Portrait);
            var changes = new List<DeviceOrientation>();
            UnitySystemEvent.Instance.OnDeviceOrientationChanged.AddListener(changes.Add);

            EngineHost.SetDeviceOrientation(DeviceOrientation.LandscapeLeft);
            // The change is found by polling: none is seen after 0.4 s, but one is within the next
            // second.
            EngineHost.Run(0.4f);
            Assert.Empty(changes);
            EngineHost.Run(1f);
            // With time scale 0 the next change still arrives within 0.6 s, so the polling runs on
            // unscaled time.
            Time.timeScale = 0;
            EngineHost.SetDeviceOrientation(DeviceOrientation.Portrait);
            EngineHost.Run(0.6f);
            Assert.Equal(new[] { DeviceOrientation.LandscapeLeft, DeviceOrientation.Portrait }, changes);
        }
    }
}

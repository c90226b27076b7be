// Stand-in for the Unity editor/player's driver: the one place the host and tests run the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host-facing only: registers scenes, starts, steps frames, feeds input, resets.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;

        public static void RegisterScene(int buildIndex, string name, Action build) => Engine.Registered[buildIndex] = (name, build);

        public static void SetApplication(string identifier, RuntimePlatform platform)
        {
            Application.identifier = identifier;
            Application.platform = platform;
        }

        /// <summary>Loads scene 0, then runs the [RuntimeInitializeOnLoadMethod(AfterSceneLoad)] methods.</summary>
        public static void Start(params Assembly[] scriptAssemblies)
        {
            Engine.LoadNow(0, true);
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MethodInfo method in scriptAssemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(flags)))
            {
                if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is { loadType: RuntimeInitializeLoadType.AfterSceneLoad })
                {
                    method.Invoke(null, null);
                }
            }

            Engine.FlushDestroy();
        }

        public static void Step() => Engine.Step();

        public static void Run(float seconds)
        {
            // Unity frames have no fixed length, but here a span becomes a frame count at
            // FrameTime each, rounded up after a small slack. For example, 0.1 s gives 5 frames
            // and 0.11 s gives 6.
            for (int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3); frames > 0; frames--)
            {
                Step();
            }
        }

        public static IEnumerable<GameObject> RootGameObjects() =>
            Engine.Loaded.SelectMany(s => s.Roots).Concat(Engine.DontDestroy.Roots).ToArray();

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                Input._keys.Add(key);
            }
            else
            {
                Input._keys.Remove(key);
            }
        }

        /// <summary>A press counts as "down" during the next frame (or this one, if called inside a frame).</summary>
        public static void SetMouseButton(int button, bool down, Vector2 position)
        {
            Input.mousePosition = position;
            if (down)
            {
                Input._mouseDownFrame[button] = Time.frameCount + (Engine.InFrame ? 0 : 1);
            }
            else
            {
                Input._mouseDownFrame.Remove(button);
            }
        }

        public static void SetTouches(params Touch[] touches) => Input._touches = touches ?? new Touch[0];

        public static void SetDeviceOrientation(DeviceOrientation orientation) => Input.deviceOrientation = orientation;

        public static void Reset()
        {
            Engine.Reset();
            Input.Reset();
            Time.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }
    }
}

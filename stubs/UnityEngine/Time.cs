// Stand-in for Unity's Time and Input; the frame's clock and the input the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }

        /// <summary>Unscaled run time, a float sum of frames so runs repeat exactly.</summary>
        public static float realtimeSinceStartup { get; internal set; }

        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = EngineHost.FrameTime;
            // Not capped here; Unity clamps deltaTime to maximumDeltaTime after a long frame.
            deltaTime = unscaledDeltaTime * timeScale;
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        Space = 32
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        LandscapeLeft
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        internal static readonly Dictionary<int, int> _mouseDownFrame = new Dictionary<int, int>();
        internal static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; }
        public static int touchCount => _touches.Length;

        public static bool GetKey(KeyCode key) => _keys.Contains(key);

        public static Touch GetTouch(int index) => _touches[index];

        /// <summary>True during the frame the host pressed it.</summary>
        public static bool GetMouseButtonDown(int button) => _mouseDownFrame.TryGetValue(button, out int frame) && frame == Time.frameCount;

        internal static void Reset()
        {
            _keys.Clear();
            _mouseDownFrame.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
        }
    }
}

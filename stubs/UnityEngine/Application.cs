// Stand-in for Unity's Application, Debug and the attributes scripts carry.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static string identifier { get; internal set; }
        /// <summary>
        /// Defaults to LinuxPlayer and is set only through EngineHost.SetApplication, whereas Unity
        /// reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false, unlike Unity, where it is true inside the Editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>
        /// Only prints the URL, whereas Unity asks the system to open it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine($"OpenURL: {url}");
    }

    /// <summary>Prints to standard output, one line each.</summary>
    public static class Debug
    {
        private static string Format(string format, object[] args) => args == null || args.Length == 0 ? format : string.Format(format, args);

        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Log(Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogError(Format(format, args));
        /// <summary>
        /// Keeps just the first line of the stack trace, whereas Unity logs the whole exception.
        /// </summary>
        public static void LogException(Exception e) => LogError($"{e.GetType().Name}: {e.Message} ({e.StackTrace?.Split('\n')[0].Trim()})");
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : PropertyAttribute
    {
    }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    public class DisallowMultipleComponent : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType = RuntimeInitializeLoadType.AfterSceneLoad)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; }
    }
}

// Stand-in for Unity's Resources, PlayerPrefs and the serializer's field rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A ScriptableObject read from Resources/&lt;path&gt;.json next to the program; anything else is not found.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsAbstract)
            {
                return null;
            }

            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (_loaded.TryGetValue(file, out Object asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }

            if (!File.Exists(file))
            {
                return null;
            }

            asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = Path.GetFileName(path);
            Serialization.Fill(asset, JObject.Parse(File.ReadAllText(file)), 0);
            return _loaded[file] = asset;
        }

        /// <summary>
        /// Frees nothing and finishes at once in this stub, and loaded assets stay cached, while
        /// Unity unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };

        internal static void Reset() => _loaded.Clear();
    }

    /// <summary>Unity's serializer rules: public or [SerializeField] fields; [Serializable] classes get fresh instances.</summary>
    internal static class Serialization
    {
        private const int MaxDepth = 7;

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) &&
            t != typeof(string) && !t.IsArray && !(t.Namespace ?? "").StartsWith("System");

        internal static void FillNulls(object target, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }

            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (!IsSerializableClass(f.FieldType))
                {
                    continue;
                }

                object value = f.GetValue(target);
                if (value == null && f.FieldType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    f.SetValue(target, value = Activator.CreateInstance(f.FieldType, true));
                }

                if (value != null)
                {
                    FillNulls(value, depth + 1);
                }
            }
        }

        internal static void Fill(object target, JObject json, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                // Fields typed as a Unity Object are never read here, so references to other
                // assets stay null, unlike assets loaded in Unity.
                if (json.TryGetValue(f.Name, out JToken token) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(target, Read(token, f.FieldType, depth));
                }
            }

            FillNulls(target, depth);
        }

        private static object Read(JToken token, Type type, int depth)
        {
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            if (type.IsArray)
            {
                Type element = type.GetElementType();
                object[] items = token.Select(t => Read(t, element, depth + 1)).ToArray();
                Array array = Array.CreateInstance(element, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }

            if (IsSerializableClass(type) && token is JObject obj)
            {
                object o = Activator.CreateInstance(type, true);
                Fill(o, obj, depth + 1);
                return o;
            }

            return token.ToObject(type);
        }
    }

    /// <summary>Kept in a JSON file outside the repository; written by Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _values;

        private static string FilePath =>
            Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is string path && path.Length > 0
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in",
                    (Application.identifier ?? "unknown") + ".prefs.json");

        private static Dictionary<string, int> Values
        {
            get
            {
                if (_values == null)
                {
                    string file = FilePath;
                    _values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file)) ?? new Dictionary<string, int>()
                        : new Dictionary<string, int>();
                }

                return _values;
            }
        }

        /// <summary>
        /// Only int values exist in this stub; Unity's PlayerPrefs also stores floats and strings.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        /// <summary>
        /// Only changes memory; the file is written just by Save, whereas Unity also writes prefs
        /// when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            string file = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        internal static void Reset() => _values = null;
    }
}

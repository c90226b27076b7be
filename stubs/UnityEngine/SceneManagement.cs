// Stand-in for Unity's SceneManager, Scene and AsyncOperation.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// Unlike Unity's Scene, this struct defines no == or != operator.
    /// </summary>
    public struct Scene
    {
        private readonly Engine.SceneData _data;

        internal Scene(Engine.SceneData data)
        {
            _data = data;
        }

        public int buildIndex => _data?.BuildIndex ?? -1;
        public string name => _data?.Name;
        public bool isLoaded => _data != null && _data.Loaded;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Loaded scenes, in load order (the DontDestroyOnLoad scene not counted).</summary>
        public static int sceneCount => Engine.Loaded.Count;

        public static Scene GetSceneAt(int index) => new Scene(Engine.Loaded[index]);

        public static Scene GetActiveScene() => new Scene(Engine.Active);

        /// <summary>Next frame (single: every loaded scene unloads first).</summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.QueueSceneOp(sceneBuildIndex, false, mode == LoadSceneMode.Single);

        /// <summary>
        /// The mode has no default here, unlike Unity, where it defaults to LoadSceneMode.Single.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) =>
            Engine.QueueSceneOp(sceneBuildIndex, false, mode == LoadSceneMode.Single);

        /// <summary>Null when no loaded scene has that build index.</summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) =>
            Engine.Loaded.Any(s => s.BuildIndex == sceneBuildIndex) ? Engine.QueueSceneOp(sceneBuildIndex, true, false) : null;

        internal static void RaiseUnloaded(Scene scene) => sceneUnloaded?.Invoke(scene);
    }
}

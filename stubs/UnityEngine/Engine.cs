// Stand-in for Unity's player loop: messages, activation, coroutines, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class SceneData
        {
            public int BuildIndex;
            public string Name;
            public bool Loaded;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        private sealed class SceneOp
        {
            public AsyncOperation Op;
            public int BuildIndex;
            public bool Unload, Single;
            public int Frame;
        }

        internal static readonly Dictionary<int, (string Name, Action Build)> Registered = new Dictionary<int, (string, Action)>();
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static SceneData Active, Building;
        internal static SceneData DontDestroy = NewDontDestroy();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly List<SceneOp> _sceneOps = new List<SceneOp>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool InFrame;

        private static SceneData NewDontDestroy() => new SceneData { BuildIndex = -1, Name = "DontDestroyOnLoad", Loaded = true };

        // ---- messages ----

        /// <summary>The most derived declaration of a message, public or not, cached per type.</summary>
        private static MethodInfo Find(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo method))
            {
                return method;
            }

            for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }

            return _methods[(type, name)] = method;
        }

        internal static void Send(Component component, string message, object argument = null)
        {
            MethodInfo method = Find(component.GetType(), message);
            if (method == null || component._destroyed)
            {
                return;
            }

            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>To every component of the object (physics messages reach disabled scripts too), or only to enabled scripts.</summary>
        internal static void SendAll(GameObject go, string message, object argument = null, bool enabledOnly = false)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (!enabledOnly || (c is Behaviour b && b._enabledState))
                {
                    Send(c, message, argument);
                }
            }
        }

        // ---- activation ----

        private static bool IsBuilding(GameObject go) => Building != null && go.SceneData == Building;

        /// <summary>Brings the object and its children in line with their active state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go._destroyed || IsBuilding(go))
            {
                return;
            }

            foreach (Component c in go._components.ToArray())
            {
                Wake(c);
            }

            foreach (Transform child in go.transform._children.ToArray())
            {
                Refresh(child._gameObject);
            }
        }

        private static void Wake(Component c)
        {
            if (!c._awoken && !c._destroyed && c._gameObject.activeInHierarchy)
            {
                c._awoken = true;
                Send(c, "Awake");
            }

            if (c is Behaviour b)
            {
                UpdateEnabled(b);
            }
        }

        internal static void UpdateEnabled(Behaviour b, bool dying = false)
        {
            bool active = !dying && !b._destroyed && b._gameObject.activeInHierarchy;
            bool want = active && b._enabled && b._awoken;
            if (!active && b is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }

            if (want == b._enabledState)
            {
                return;
            }

            b._enabledState = want;
            Send(b, want ? "OnEnable" : "OnDisable");
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                Behaviours.Add(mb);
            }

            if (!IsBuilding(component._gameObject))
            {
                Wake(component);
            }
        }

        // ---- objects ----

        internal static SceneData SceneForNewObject()
        {
            if (Building != null)
            {
                return Building;
            }

            if (Active == null)
            {
                Active = new SceneData { BuildIndex = -1, Name = "Untitled", Loaded = true };
                Loaded.Add(Active);
            }

            return Active;
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o._destroyed || o._pendingDestroy)
            {
                return;
            }

            if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }

            o._pendingDestroy = true;
            _pendingDestroy.Add(o);
        }

        internal static void FlushDestroy()
        {
            while (_pendingDestroy.Count > 0)
            {
                Object o = _pendingDestroy[0];
                _pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }

            Objects.RemoveAll(o => o._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
        }

        /// <summary>OnDisable down the hierarchy, then OnDestroy, then gone (equals null).</summary>
        internal static void DestroyNow(Object o)
        {
            if (o._destroyed)
            {
                return;
            }

            if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    UpdateEnabled(b, true);
                }

                if (c._awoken)
                {
                    Send(c, "OnDestroy");
                }

                c._destroyed = true;
                c._gameObject._components.Remove(c);
                return;
            }

            if (!(o is GameObject go))
            {
                o._destroyed = true;
                return;
            }

            go._dying = true;
            Refresh(go);
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject each in all)
            {
                foreach (Component component in each._components.ToArray())
                {
                    if (component._awoken)
                    {
                        Send(component, "OnDestroy");
                    }
                }
            }

            Transform parent = go.transform._parent;
            if (parent != null)
            {
                parent._children.Remove(go.transform);
            }
            else
            {
                go._scene?.Roots.Remove(go);
            }

            foreach (GameObject each in all)
            {
                each._destroyed = true;
                each._components.ForEach(component => component._destroyed = true);
            }

            if (parent != null && !parent._destroyed)
            {
                SendAll(parent._gameObject, "OnTransformChildrenChanged", null, true);
            }
        }

        internal static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform._children)
            {
                Collect(child._gameObject, all);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null || go.transform._parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }

            go._scene.Roots.Remove(go);
            go._scene = DontDestroy;
            DontDestroy.Roots.Add(go);
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Objects)
            {
                if (!go._destroyed && go.activeInHierarchy && go.SceneData.Loaded)
                {
                    Component found = go.GetComponent(type);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }

            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }

            var coroutine = new Coroutine { _owner = owner };
            coroutine._stack.Push(routine);
            _coroutines.Add(coroutine);
            Run(coroutine);
            return coroutine;
        }

        private static void Run(Coroutine c)
        {
            while (!c._done)
            {
                IEnumerator top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }

                if (c._done)
                {
                    return;
                }

                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0)
                    {
                        Finish(c);
                    }

                    continue;
                }

                if (top.Current is IEnumerator nested)
                {
                    c._stack.Push(nested);
                    continue;
                }

                c._wait = top.Current;
                c._resumeFrame = Time.frameCount + 1;
                if (c._wait is WaitForSecondsRealtime real)
                {
                    c._until = Time.realtimeSinceStartup + real.waitTime;
                }

                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (c._done || c._wait is WaitForEndOfFrame || Time.frameCount < c._resumeFrame)
            {
                return false;
            }

            switch (c._wait)
            {
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= c._until;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private static void Finish(Coroutine c)
        {
            c._done = true;
            _coroutines.Remove(c);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                Finish(c);
            }
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines.Where(c => c._owner == (object)owner).ToArray())
            {
                Finish(c);
            }
        }

        // ---- the frame ----

        private static void Each(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (!b._destroyed && b._enabledState && when(b))
                {
                    Send(b, message);
                }
            }
        }

        internal static void Step()
        {
            Time.BeginFrame();
            InFrame = true;
            try
            {
                Each("Start", b => !b._started && (b._started = true));
                // Exactly one fixed step runs per frame whenever timeScale is above zero, and
                // during it deltaTime is fixedDeltaTime times timeScale. Unity instead runs as
                // many fixed steps as the elapsed time calls for (zero, one or several) and
                // reports plain fixedDeltaTime inside FixedUpdate.
                if (Time.timeScale > 0)
                {
                    Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                    Each("FixedUpdate", b => b._started);
                    PhysicsWorld.Step(Time.deltaTime);
                    Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
                }

                Each("Update", b => b._started);
                foreach (Coroutine c in _coroutines.ToArray())
                {
                    if (Ready(c))
                    {
                        Run(c);
                    }
                }

                Each("LateUpdate", b => b._started);
                foreach (Coroutine c in _coroutines.ToArray())
                {
                    // These resume right after LateUpdate, since nothing is rendered here; in
                    // Unity they run after the frame has been rendered.
                    if (!c._done && c._wait is WaitForEndOfFrame)
                    {
                        Run(c);
                    }
                }

                FlushDestroy();
                RunSceneOps();
                FlushDestroy();
            }
            finally
            {
                InFrame = false;
            }
        }

        // ---- scenes ----

        internal static AsyncOperation QueueSceneOp(int buildIndex, bool unload, bool single)
        {
            var op = new AsyncOperation();
            _sceneOps.Add(new SceneOp { Op = op, BuildIndex = buildIndex, Unload = unload, Single = single, Frame = Time.frameCount });
            return op;
        }

        private static void RunSceneOps()
        {
            foreach (SceneOp s in _sceneOps.ToArray())
            {
                // An op waits at least until the frame after the one that queued it, then takes
                // effect at the end of that frame, or of a later one once activation is allowed.
                // In Unity the wait depends on how long the load itself takes.
                if (s.Frame >= Time.frameCount)
                {
                    continue;
                }

                if (!s.Unload)
                {
                    s.Op.progress = Math.Max(s.Op.progress, 0.9f);
                    if (!s.Op.allowSceneActivation)
                    {
                        continue;
                    }
                }

                _sceneOps.Remove(s);
                if (s.Single)
                {
                    foreach (SceneData scene in Loaded.ToArray())
                    {
                        Unload(scene);
                    }
                }

                if (s.Unload)
                {
                    SceneData scene = Loaded.FirstOrDefault(d => d.BuildIndex == s.BuildIndex);
                    if (scene != null)
                    {
                        Unload(scene);
                    }
                }
                else
                {
                    LoadNow(s.BuildIndex, s.Single);
                }

                s.Op.progress = 1;
                s.Op.isDone = true;
            }
        }

        /// <summary>Builds the scene, then OnValidate on all its components, then Awake/OnEnable in hierarchy order.</summary>
        internal static void LoadNow(int buildIndex, bool single)
        {
            if (!Registered.TryGetValue(buildIndex, out (string Name, Action Build) entry))
            {
                Debug.LogError($"Scene with build index {buildIndex} couldn't be loaded because it has not been added to the build settings.");
                return;
            }

            var scene = new SceneData { BuildIndex = buildIndex, Name = entry.Name, Loaded = true };
            Loaded.Add(scene);
            if (Active == null || single)
            {
                Active = scene;
            }

            Building = scene;
            try
            {
                entry.Build();
                var all = new List<GameObject>();
                scene.Roots.ToList().ForEach(root => Collect(root, all));
                foreach (GameObject go in all)
                {
                    // Sent on every scene load, whatever Application.isEditor says, whereas Unity
                    // calls OnValidate only in the Editor.
                    SendAll(go, "OnValidate");
                }
            }
            finally
            {
                Building = null;
            }

            foreach (GameObject root in scene.Roots.ToArray())
            {
                Refresh(root);
            }
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.Roots.ToArray())
            {
                DestroyNow(root);
            }

            scene.Loaded = false;
            Loaded.Remove(scene);
            if (Active == scene)
            {
                Active = Loaded.FirstOrDefault();
            }

            Objects.RemoveAll(o => o._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
            SceneManager.RaiseUnloaded(new Scene(scene));
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }

            Objects.Clear();
            Behaviours.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            _sceneOps.Clear();
            Registered.Clear();
            Loaded.Clear();
            Active = Building = null;
            DontDestroy = NewDontDestroy();
            PhysicsWorld.Reset();
        }
    }
}

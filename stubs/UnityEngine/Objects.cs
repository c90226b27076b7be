// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Has no named members in this stub, unlike Unity's HideFlags, which defines values such as
    /// HideInHierarchy and DontSave.
    /// </summary>
    public enum HideFlags
    {
    }

    public class Object
    {
        private string _name;
        internal bool _destroyed;
        internal bool _pendingDestroy;

        public string name
        {
            get => this is Component c ? c.gameObject.name : _name;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        /// <summary>The first component of that type on an active object of a loaded scene.</summary>
        public static T FindObjectOfType<T>() where T : Object => Engine.FindObjectOfType(typeof(T)) as T;

        /// <summary>Copies an asset; scene objects have no prefabs here to copy from.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!(original is ScriptableObject))
            {
                throw new NotSupportedException("The stand-in instantiates assets (ScriptableObjects) only.");
            }

            // The copy gets no name here, because Object's own name field is not among the copied
            // fields, whereas Unity names a clone after its original with "(Clone)" appended.
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            Serialization.Fields(original.GetType()).ToList().ForEach(f => f.SetValue(copy, f.GetValue(original)));
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed, bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && _destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => $"{name} ({GetType().FullName})";
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _enabledState;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                Engine.UpdateEnabled(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>The first step runs now; the rest in later frames (see Engine).</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dying;
        internal Engine.SceneData _scene;

        /// <summary>Belongs to the scene being built, else to the active scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            _components.Add(new Transform { _gameObject = this });
            _scene = Engine.SceneForNewObject();
            _scene.Roots.Add(this);
            Engine.Objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_dying && (transform._parent == null || transform._parent._gameObject.activeInHierarchy);
        public Scene scene => new Scene(SceneData);
        internal Engine.SceneData SceneData => transform.root._gameObject._scene;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            _activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds what [RequireComponent] asks first; Awake and OnEnable run at once on an active object.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && !needed.IsAbstract && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }

            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    Transform.ReplaceWithRect(this);
                }

                return transform;
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            Serialization.FillNulls(component, 0);
            _components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        /// <summary>Depth first from this object; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }

            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform._children.ToArray())
            {
                Collect(child._gameObject, includeInactive, found);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A plain class in this stub, not a CustomYieldInstruction as in Unity, so it has no
    /// keepWaiting.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal MonoBehaviour _owner;
        internal object _wait;
        internal int _resumeFrame;
        internal float _until;
        internal bool _done;

        internal Coroutine()
        {
        }
    }
}

using System;
using System.Reflection;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.ExtensionMethods;
using UnityEngine;

namespace VelraVel.Common.Runtime.Singletons
{
    public abstract class BaseGameobjectSingleton<T> : MonoBehaviour where T : BaseGameobjectSingleton<T>
    {
        private static T _instance;

        protected static bool IsDisposed { get; private set; }

        protected static bool IsInitialised { get; private set; }

        // ReSharper disable once StaticMemberInGenericType
        // Notes: Assume that within the same game, we only want to load one singleton

        /// <summary>
        /// Gets/Sets the instance
        /// Note: only one instance is allowed per type T
        /// </summary>
        public static T Instance => GetInstance();

        private void Awake()
        {
            if (_instance == this)
            {
                return;
            }

            SingletonAttribute singletonMetadata =
                Attribute.GetCustomAttribute(typeof(T),
                    typeof(SingletonAttribute)) as SingletonAttribute;

            //We do not allow more than one instance e.g. a monobehaviour is added to one gameobject twice or two gameobject exists of the same type (keep in mind we use a static in this generic class, so really it only limits gameobject+component of this type)

            //Only set instance if it's null, this way no one can override this instance and we ensure what we got is a proper instance
            if (_instance == null && !IsDisposed)
            {
                _instance = GetComponent<T>();

                //Initialise
                if (singletonMetadata != null && singletonMetadata.InitialiseOnAwake)
                {
#if UNITY_EDITOR
                    if (!Application.isPlaying)
                    {
                        _instance.InitEditor();
                    }
                    else
                    {
                        _instance.Init();
                    }
#else
                _instance.Init();
#endif
                }

                //Check this flag before do not destroy!
                if (singletonMetadata != null && singletonMetadata.DestroyOnLoad)
                {
                    return;
                }

#if UNITY_EDITOR
                if (!Application.isPlaying)
                {
                    return;
                }
#endif

                //This will root gameobject to root of scene and make sure this gameobject (which contains the instance) persists through out the game
                DontDestroyOnLoad(transform.root);
            }
            else
            {
                //We are trying to duplicate singleton
                int componentsCount = GetComponents<Component>().Length;

                //If there is no attribute, we can potentially end up removing the whole gameobject!
                if (singletonMetadata == null)
                {
                    if (componentsCount == 2)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        Destroy(this);
                    }
                }
                else
                {
                    //Re-initialised
                    //At this point, an instance existed, but we haven't destroyed the component, so this instance's awake will trigger instead. This will result in re-initialisation possibility
                    //If we don't do this, if the instance has registered events, it causes damaging effects which are hard to track as we are double initialise. Hence  we below we trigger the initialisation, which will return early
                    if (_instance != null && singletonMetadata.InitialiseOnAwake)
                    {
#if UNITY_EDITOR
                        if (!Application.isPlaying)
                        {
                            _instance.InitEditor();
                        }
                        else
                        {
                            _instance.Init();
                        }
#else
                _instance.Init();
#endif
                    }

                    //Remove component first to be safe and let finalizers handle clean up. This will fire OnDestroy before the destruction
                    if (singletonMetadata.DestroyComponentOnly && componentsCount > 2)
                    {
                        Destroy(this);
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }

        private void OnDestroy()
        {
            if (_instance != null && _instance != this)
            {
                return;
            }

            CleanUp();

            _instance = null;

            SingletonAttribute singletonMetadata =
                Attribute.GetCustomAttribute(typeof(T),
                    typeof(SingletonAttribute)) as SingletonAttribute;

            //We should only allow a destroyed singleton if destroyonload = false, as it means the singleton will exists throughout the game.
            //If destroy on load is true, it means this singleton is meant to be recreated multiple times during the game, we hope the singleton exists at the scene loaded
            //Note currently the implementation doesn't support singleton creation when scene is already loaded

            if (singletonMetadata != null && singletonMetadata.DestroyOnLoad)
            {
                IsDisposed = IsInitialised = false;
            }
            else
            {
                IsDisposed = true;
            }
        }

        private void Init()
        {
            if (IsInitialised)
            {
                return;
            }

            IsInitialised = true;

            Initialise();
        }

#if UNITY_EDITOR
        private void InitEditor()
        {
            if (IsInitialised)
            {
                return;
            }

            IsInitialised = true;

            InitialiseEditor();
        }
#endif

        /// <summary>
        /// Attempts to generate an instance based off singleton type
        /// </summary>
        /// <param name="type">Type to generate singleton</param>
        /// <param name="destroyOnLoad">Is singleton persisted through scene loads</param>
        /// <param name="hideFlags">Hide flags for editor entity</param>
        /// <param name="overrideHideFlags">Should override hide flags</param>
        /// <param name="resourcesLoadPath">The folder path to where Resources load is performed</param>
        /// <param name="warn">Should warn messages be issued when instance cannot be generated.</param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        private static bool TryGenerateInstance(SingletonAttribute.Type type, bool destroyOnLoad, HideFlags hideFlags,
            bool overrideHideFlags, string resourcesLoadPath, bool warn)
        {
            switch (type)
            {
                case SingletonAttribute.Type.ExistsInScene:
                    {
                        //Try to find singleton
                        _instance = FindObjectOfType<T>();

                        //Warning: this should not happen as you have set singleton type to use an existing one in-scene.  If you don't have the instance there, change to create on awake or load from resources

                        //This could occur due to incorrect priority ordering, e.g. you want to try to find in-scene first before loading it from resources. Have you set it correctly?
                        if (_instance == null)
                        {
                            if (warn)
                            {
                                Debug.LogErrorFormat(
                                    "Cannot find an object of type {0}. Please add one to the scene. This just an error message and NOT an exception."
#if UNITY_EDITOR
                                    .WithInfo(hideFlags)
#endif
                                    , typeof(T).Name);
                            }

                            return false;
                        }

                        if (overrideHideFlags)
                        {
                            _instance.hideFlags = hideFlags;
                        }
                    }
                    break;

                case SingletonAttribute.Type.LoadedFromResources:
                    {
                        if (String.IsNullOrEmpty(resourcesLoadPath))
                        {
                            if (warn)
                            {
                                Debug.LogErrorFormat(
                                    "SingletonAttribute.ResourcesLoadPath is not a valid Resources location in {0}. This just an error message and NOT an exception."
#if UNITY_EDITOR
                                    .WithInfo(hideFlags)
#endif
                                    , typeof(T).Name);
                            }

                            return false;
                        }

                        //Try to load from resources
                        T prefab = Resources.Load<T>(resourcesLoadPath);

                        if (prefab == null)
                        {
                            if (warn)
                            {
                                Debug.LogErrorFormat(
                                    "Failed to load prefab with {0} component attached to it from folder Resources/{1}. Please add a prefab with the component to that location, or update the location. This just an error message and NOT an exception."
#if UNITY_EDITOR
                                    .WithInfo(hideFlags)
#endif
                                    , typeof(T).Name, resourcesLoadPath);
                            }

                            return false;
                        }

                        //We do not allow modification of resources folder items, so we will be instantiate it
                        _instance = Instantiate(prefab);

                        //This should not be null, but is checked because maybe no memory space and what if destroy immediate happening
                        if (_instance == null)
                        {
                            if (warn)
                            {
                                Debug.LogErrorFormat(
                                    "Failed to create instance of prefab {0} with component {1}. Please check your memory constraints. This just an error message and NOT an exception."
#if UNITY_EDITOR
                                    .WithInfo(hideFlags)
#endif
                                    , prefab, typeof(T).Name);
                            }

                            return false;
                        }

                        if (overrideHideFlags)
                        {
                            _instance.hideFlags = hideFlags;
                        }
                    }
                    break;

                case SingletonAttribute.Type.CreateOnNewGameObject:
                    {
                        //Create new gameobject
                        string name = typeof(T).Name.AddSpaceBeforeCapitalLetter(true);
                        GameObject gameObject = new GameObject(name);

                        //Apply HideFlags
                        if (overrideHideFlags)
                        {
                            gameObject.hideFlags = hideFlags;
                        }

                        //This should not be null, but is checked because maybe no memory space and what if destroy immediate happening
                        if (gameObject == null)
                        {
                            if (warn)
                            {
                                Debug.LogErrorFormat(
                                    "Failed to create gameobject for instance of {0}. Please check your memory constraints. This just an error message and NOT an exception."
#if UNITY_EDITOR
                                    .WithInfo(hideFlags)
#endif
                                    , typeof(T).Name);
                            }

                            return false;
                        }

                        //Add component ad create instance
                        _instance = gameObject.AddComponent<T>();

                        //This should not be null, but is checked because maybe no memory space and what if destroy immediate happening
                        if (_instance == null)
                        {
                            if (warn)
                            {
                                Debug.LogErrorFormat(gameObject,
                                    "Failed to add component of {0} to {1}. Please check your memory constraints. This just an error message and NOT an exception."
#if UNITY_EDITOR
                                    .WithInfo(hideFlags)
#endif
                                    , typeof(T).Name, name);
                            }

                            //Destroy gameobject, it's currently pointless - also we dun want to return a gameobject with other components..
                            Destroy(gameObject);

                            return false;
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

#if UNITY_EDITOR
            if (Application.isPlaying)
            {
#endif
            //Initialisation of singletons allow DontDestroyOnLoad to be executed on root object for all cases
            if (!destroyOnLoad)
            {
                DontDestroyOnLoad(_instance.transform.root);
            }

            _instance.Init();
#if UNITY_EDITOR
        }
            else
            {
                _instance.InitEditor();
            }
#endif

            return true;
        }

        /// <summary>
        /// Abstract or virtual functions to override..
        /// </summary>
        protected virtual void Initialise()
        {
        }

#if UNITY_EDITOR
        protected virtual void InitialiseEditor()
        {
        }
#endif

        protected virtual void CleanUp()
        {
        }

        /// <summary>
        /// Function to retrieve the instance
        /// </summary>
        protected static T GetInstance()
        {
            if (IsDisposed)
            {
                Debug.LogWarningFormat(
                    "{0} is disposed, you cannot get the instance. This message is harmless."
                    , typeof(T).Name);

                return null;
            }

            //Return if valid
            if (_instance != null)
            {
                if (!IsInitialised)
                {
#if UNITY_EDITOR
                    if (!Application.isPlaying)
                    {
                        _instance.InitEditor();
                    }
                    else
                    {
                        _instance.Init();
                    }
#else
                _instance.Init();
#endif
                }

                return _instance;
            }

            SingletonAttribute singletonMetadata =
                Attribute.GetCustomAttribute(typeof(T),
                    typeof(SingletonAttribute)) as SingletonAttribute;

            //Create singleton type in order of priority
            if (singletonMetadata == null)
            {
                //Check if this is in scene

                //If not in scene, create new with default settings
                Debug.LogWarningFormat("Cannot find Singleton attribute on {0}. This message is harmless."
                    , typeof(T).Name);

                T instance = FindObjectOfType<T>();

                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name.AddSpaceBeforeCapitalLetter(true)).AddComponent<T>();
                }

                //Assign to instance
                _instance = instance;

#if UNITY_EDITOR
                if (Application.isPlaying)
                {
#endif
                //Initialisation of singletons allow DontDestroyOnLoad to be executed on root object for all cases
                DontDestroyOnLoad(_instance.transform.root);
                _instance.Init();
#if UNITY_EDITOR
            }
                else
                {
                    _instance.InitEditor();
                }
#endif
                return _instance;
            }

            for (int i = 0; i < singletonMetadata.SingletonTypePriority.Length; i++)
            {
                if (TryGenerateInstance(singletonMetadata.SingletonTypePriority[i], singletonMetadata.DestroyOnLoad,
                    singletonMetadata.HideFlags, singletonMetadata.OverrideHideFlags,
                    singletonMetadata.ResourcesLoadPath, i == singletonMetadata.SingletonTypePriority.Length - 1))
                {
                    //Generated - leave the loop
                    break;
                }
            }

            return _instance;
        }
    }
}

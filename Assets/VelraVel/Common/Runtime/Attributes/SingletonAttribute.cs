/*
 * Class-level metadata for a singleton base class: the constructor takes the instance sources to
 * try, in order, and the settable properties carry the remaining options. The attribute only holds
 * these values and acts on nothing itself.
 */
using System;
using UnityEngine;

namespace VelraVel.Common.Runtime.Attributes
{
    /// <summary>
    /// Tells BaseGameobjectSingleton where its instance comes from, in the order of the given types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonAttribute : Attribute
    {
        public enum Type
        {
            ExistsInScene,
            LoadedFromResources,
            CreateOnNewGameObject
        }

        /// <summary>
        /// Because of params, a bare [Singleton] with no arguments gives an empty priority array,
        /// not null.
        /// </summary>
        public SingletonAttribute(params Type[] singletonTypePriority)
        {
            SingletonTypePriority = singletonTypePriority;
        }

        public Type[] SingletonTypePriority { get; set; }

        /// <summary>
        /// This is the only option that defaults to true; the other bool flags stay false unless
        /// named in the attribute.
        /// </summary>
        public bool InitialiseOnAwake { get; set; } = true;

        public bool DestroyOnLoad { get; set; }

        public bool DestroyComponentOnly { get; set; }

        public HideFlags HideFlags { get; set; }

        public bool OverrideHideFlags { get; set; }

        public string ResourcesLoadPath { get; set; }
    }
}

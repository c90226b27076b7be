/*
 * Non-generic ScriptableObject base that holds the shared default Resources folder path.
 */
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    public abstract class BaseDefaultResource : ScriptableObject
    {
        public const string DefaultResourcePath = "Assets/Resources";
    }
}

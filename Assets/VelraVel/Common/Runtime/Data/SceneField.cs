using System;
using UnityEngine;

namespace VelraVel.Common.Runtime.Data
{
    /// <summary>
    /// A scene picked in the inspector, kept as its build index.
    /// </summary>
    [Serializable]
    public class SceneField
    {
        [SerializeField] private int _sceneIndex;

        public int SceneIndex => _sceneIndex;

        public static implicit operator int(SceneField sceneField)
        {
            return sceneField.SceneIndex;
        }
    }
}

using System;
using System.Collections.Generic;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <summary>
    /// Runs work queued from any thread on the main thread, in its next Update.
    /// </summary>
    [Singleton(SingletonAttribute.Type.CreateOnNewGameObject)]
    public class MainThreadHelper : BaseGameobjectSingleton<MainThreadHelper>
    {
        private static readonly Queue<Action> _actions = new Queue<Action>();

        public static void Enqueue(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        /// <summary>
        /// Made once the first scene is loaded, so queued work runs before anything asks for it.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void CreateOnLoad()
        {
            GetInstance();
        }

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (_actions)
                {
                    if (_actions.Count == 0)
                    {
                        return;
                    }

                    action = _actions.Dequeue();
                }

                action?.Invoke();
            }
        }
    }
}

// Stand-in for Unity's UnityEvent (0 to 2 arguments) and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners run in the order they were added.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void Add(Delegate call) => _listeners.Add(call);

        protected void Remove(Delegate call) => _listeners.RemoveAll(d => d.Equals(call));

        public void RemoveAllListeners() => _listeners.Clear();

        protected Delegate[] Listeners() => _listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in Listeners())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Listeners())
            {
                call(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// No RemoveListener exists for two-argument events in this stub, unlike Unity's
        /// UnityEvent&lt;T0, T1&gt;, which has one.
        /// </summary>
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Listeners())
            {
                call(arg0, arg1);
            }
        }
    }
}

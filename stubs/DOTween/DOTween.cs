// Replacement for DOTween's entry point (DG.Tweening.DOTween), its enums, delegates and update manager.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum AutoPlay { None }
    public enum LoopType { Restart, Incremental }
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

    public static class DOTween
    {
        public static AutoPlay defaultAutoPlay;
        public static bool defaultAutoKill = true;

        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(() =>
            {
                float start = getter();
                return p => setter(start + (endValue - start) * p);
            }, duration));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Registers a new tween, paused, with the project's auto-kill default; the manager object is made on demand (again after
        // it was destroyed, dropping the tweens it drove).
        internal static T Add<T>(T tween) where T : Tween
        {
            if (_component == null)
            {
                _tweens.Clear();
                GameObject gameObject = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(gameObject);
                _component = gameObject.AddComponent<DOTweenComponent>();
            }

            _tweens.Add(tween);
            tween._autoKill = defaultAutoKill;
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                tween.Update(deltaTime);
            }
        }
    }

    // The "[DOTween]" object's component: moves every playing top-level tween each frame on scaled time.
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}

// Replacement for DOTween's TweenSettingsExtensions (setup) and TweenExtensions (control).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t._loops = loops == 0 ? 1 : loops;
            t._loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t._delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t._autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onRewind = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onStepComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s._duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s._insertTimeOfLast, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t._killed && !t.AtEnd(t.isBackwards))
            {
                t._playing = true;
            }

            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (!t._killed)
            {
                t.isBackwards = false;
                t.Play();
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (!t._killed)
            {
                t.isBackwards = true;
                t.Play();
            }
        }

        // Goes back to the start (every nested tween to its start value) and pauses.
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t._killed)
            {
                return;
            }

            t._playing = false;
            if (includeDelay)
            {
                t._delayElapsed = 0;
            }

            if (!t._started || t.Position > 0)
            {
                t.Goto(0);
            }
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!t._killed)
            {
                t.isBackwards = false;
                t.Rewind(includeDelay);
                t._playing = true;
            }
        }

        public static bool IsPlaying(this Tween t)
        {
            return t._playing;
        }

        public static void TogglePause(this Tween t)
        {
            if (t._playing)
            {
                t._playing = false;
            }
            else
            {
                t.Play();
            }
        }

        // A killed tween is no longer updated and fires no more callbacks.
        public static void Kill(this Tween t)
        {
            // There is no complete argument in this stub: DOTween's Kill can first send the tween
            // to its end, while this one leaves values where they are.
            t._killed = true;
            t._playing = false;
            DOTween.Remove(t);
        }
    }
}

// Replacement for DOTween's Tween, Tweener and Sequence: timed, eased, looping interpolation.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float _duration, _delay, _delayElapsed, _time, _insertTime;
        internal int _loops = 1, _loop;
        internal LoopType _loopType;
        internal Ease _ease = Ease.OutQuad;
        internal bool _autoKill, _playing, _killed, _started;
        internal Sequence _parent;
        internal TweenCallback _onUpdate, _onComplete, _onRewind, _onStepComplete;

        internal Tween()
        {
        }

        public bool isBackwards { get; internal set; }

        internal float Position => _loop * _duration + _time;

        internal float FullDuration => _loops < 0 ? float.PositiveInfinity : _loops * _duration;

        internal bool AtEnd(bool backwards)
        {
            return backwards ? _started && Position <= 0 : _loops >= 0 && _loop >= _loops - 1 && _time >= _duration;
        }

        // Takes the start values (once, on the first move).
        internal abstract void Startup();

        // Shows the state at a time within one loop.
        internal abstract void Apply(float time, int loop);

        internal void Update(float deltaTime)
        {
            if (!_playing || _killed)
            {
                return;
            }

            if (!isBackwards && _delayElapsed < _delay)
            {
                _delayElapsed += deltaTime;
                if (_delayElapsed < _delay)
                {
                    return;
                }

                deltaTime = _delayElapsed - _delay;
                _delayElapsed = _delay;
            }

            Move(isBackwards ? -deltaTime : deltaTime);
        }

        internal void Goto(float position)
        {
            Move(position - Position);
        }

        private void Move(float delta)
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }

            bool wasAtEnd = AtEnd(false);
            bool wasAtStart = Position <= 0;
            _time += delta;
            while (_duration > 0 && _time >= _duration && (_loops < 0 || _loop < _loops - 1))
            {
                Apply(_duration, _loop);
                _onStepComplete?.Invoke();
                if (_killed)
                {
                    return;
                }

                _time -= _duration;
                _loop++;
            }

            while (_time < 0 && _loop > 0)
            {
                _time += _duration;
                _loop--;
            }

            _time = Math.Clamp(_time, 0, _duration);
            Apply(_time, _loop);
            _onUpdate?.Invoke();
            if (_killed)
            {
                return;
            }

            if (!wasAtEnd && AtEnd(false))
            {
                _playing = false;
                _onStepComplete?.Invoke();
                _onComplete?.Invoke();
                if (_autoKill && _parent == null)
                {
                    this.Kill();
                }
            }
            else if (!wasAtStart && delta < 0 && Position <= 0)
            {
                _playing = false;
                _onRewind?.Invoke();
            }
        }

        /// <summary>
        /// Only linear and the three quadratic curves exist in this stub; DOTween offers many more
        /// eases and custom curves.
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            float u = 1 - t;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - u * u;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
                default: return t;
            }
        }
    }

    // A tween of one value: its start is read when it first moves, its end is fixed when made.
    public sealed class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _apply;

        // The startup reads the start value and returns the setter of progress (0 start, 1 end, n+1 after n
        // incremental loops).
        internal Tweener(Func<Action<float>> startup, float duration)
        {
            _startup = startup;
            _duration = duration;
        }

        internal override void Startup()
        {
            _apply = _startup();
        }

        internal override void Apply(float time, int loop)
        {
            float progress = Evaluate(_ease, _duration > 0 ? time / _duration : 1);
            _apply(_loopType == LoopType.Incremental ? loop + progress : progress);
        }
    }

    // Tweens placed on a timeline; the sequence's ease maps its own time, each nested tween keeps its own.
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _tweens = new List<Tween>();
        internal float _insertTimeOfLast;
        private float _sequenceTime;

        internal Sequence()
        {
        }

        internal void Insert(float atTime, Tween tween)
        {
            DOTween.Remove(tween);
            atTime += tween._delay;
            tween._delay = 0;
            tween._parent = this;
            tween._autoKill = false;
            tween._loops = tween._loops < 0 ? 1 : tween._loops;
            tween._insertTime = _insertTimeOfLast = atTime;
            _tweens.Insert(_tweens.FindLastIndex(t => t._insertTime <= atTime) + 1, tween);
            _duration = Math.Max(_duration, atTime + tween.FullDuration);
        }

        internal void AddInterval(float interval)
        {
            _insertTimeOfLast = _duration;
            _duration += interval;
        }

        internal override void Startup()
        {
        }

        // Forward: nested tweens reached so far move in order; backward: started ones move in reverse order.
        internal override void Apply(float time, int loop)
        {
            float sequenceTime = _duration > 0 ? Evaluate(_ease, time / _duration) * _duration : 0;
            bool forward = sequenceTime >= _sequenceTime;
            for (int i = 0; i < _tweens.Count; i++)
            {
                Tween tween = _tweens[forward ? i : _tweens.Count - 1 - i];
                float target = Math.Clamp(sequenceTime - tween._insertTime, 0, tween.FullDuration);
                bool reached = forward ? sequenceTime >= tween._insertTime : tween._started;
                if (reached && (!tween._started || target != tween.Position))
                {
                    tween.Goto(target);
                }
            }

            _sequenceTime = sequenceTime;
        }
    }
}

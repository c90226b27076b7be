/*
 * Counts elapsed game time in TimeSpan ticks. Each Timer registers itself with a nested singleton
 * whose Update passes the frame's scaled Time.deltaTime to every registered timer. Paused timers
 * ignore those calls, and because scaled time is used, a time scale of 0 also stops them.
 */
using VelraVel.Common.Runtime.ExtensionMethods;
using VelraVel.Common.Runtime.Singletons;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Timer
{
    public TimeSpan ElapsedTime => new TimeSpan(_ticks);

    private bool _isPaused;
    private long _ticks;

    public Timer(bool isPaused)
    {
        Reset(isPaused);
        // Registration happens in the constructor, so the helper singleton must be available
        // whenever a Timer is created.
        TimerHelper.Instance.AddTimer(this); 
    }

    public void Reset(bool isPaused)
    {
        _isPaused = isPaused;
        _ticks = 0;
    }

    public void Resume()
    {
        _isPaused = false;
    }

    public void Pause()
    {
        _isPaused = true;
    }

    public void Update(float deltaTimeInSeconds)
    {
        if (_isPaused)
        {
            return;
        }

        // Converts seconds to ticks, truncating the fraction. For example, a 0.016 s frame adds
        // 10,000,000 × 0.016 = 160,000 ticks.
        _ticks += (long) (TimeSpan.TicksPerSecond * deltaTimeInSeconds);
    }

    private class TimerHelper : BaseGameobjectSingleton<TimerHelper>
    {
        [SerializeField]
        private List<Timer> _timers;

        protected override void Initialise()
        {
            _timers = new List<Timer>();
        }

        protected override void CleanUp()
        {
            _timers.Clear();
            _timers = null;
        }

        private void Update()
        {
            for (int i = 0; i < _timers.Count; i++)
            {
                _timers[i].Update(Time.deltaTime);
            }
        }

        public void AddTimer(Timer timer)
        {
            _timers.Add(timer);
        }

        public void RemoveTimer(Timer timer)
        {
            _timers.Remove(timer);
        }
    }
}

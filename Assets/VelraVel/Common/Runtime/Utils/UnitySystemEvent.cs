/*
 * Polls the device orientation from a coroutine and raises an inspector-assigned event with the
 * new value whenever it differs from the last one seen. Initialise records the starting
 * orientation and starts the loop. The loop waits between checks according to the serialized
 * polling rate and stops once IsDisposed is true.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Events;
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    /// <summary>
    /// Useful Unity System events for Events Channel Test Scene 
    /// </summary>
    [Singleton(SingletonAttribute.Type.CreateOnNewGameObject)]
    public class UnitySystemEvent : BaseGameobjectSingleton<UnitySystemEvent>
    {
        #region Serialized Fields

        [SerializeField] private DeviceOrientationEventHandler _onDeviceOrientationChanged;

        [SerializeField] [Tooltip("Polling rate in seconds. [0, infinity]")]
        private float _pollingRate = 0.5f;

        #endregion

        #region Fields

        private DeviceOrientation _previousDeviceOrientation;

        #endregion

        #region Properties

        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public float PollingRate => _pollingRate;
        public DeviceOrientationEventHandler OnDeviceOrientationChanged => _onDeviceOrientationChanged;

        #endregion

        #region Methods

        private void OnValidate()
        {
            // Keeps the inspector value non-negative; 0 is allowed and means a check every frame.
            _pollingRate = Mathf.Clamp(_pollingRate, 0, float.PositiveInfinity);
        }

        private IEnumerator CheckDeviceOrientation()
        {
            while (!IsDisposed)
            {
                var currentDeviceOrientation = Input.deviceOrientation;
                if (currentDeviceOrientation != _previousDeviceOrientation)
                {
                    _previousDeviceOrientation = currentDeviceOrientation;
                    _onDeviceOrientationChanged.Invoke(currentDeviceOrientation);
                }

                // Also catches values set below zero without OnValidate running; a zero or
                // negative rate waits until the end of each frame instead of a timed delay.
                if (_pollingRate < 0 || Mathf.Abs(_pollingRate) <= float.Epsilon)
                {
                    yield return new WaitForEndOfFrame();
                }
                else
                {
                    // The realtime wait ignores Time.timeScale, so with 0.5 the orientation is
                    // still checked twice a second while the game is paused.
                    yield return new WaitForSecondsRealtime(_pollingRate);
                }
            }
        }
        
        protected override void Initialise()
        {
            // Seeding the previous value here stops the first poll from reporting the starting
            // orientation as a change.
            _previousDeviceOrientation = Input.deviceOrientation;
            StartCoroutine(CheckDeviceOrientation());
        }

        #endregion
    }
}

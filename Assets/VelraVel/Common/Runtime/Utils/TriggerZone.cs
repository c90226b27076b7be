/*
 * Forwards Unity's physics trigger callbacks on this GameObject to inspector-assigned event
 * handlers, passing itself and the other collider to each. In the editor, Reset and OnValidate
 * find the GameObject's collider when none is assigned and force it into trigger mode.
 * ResetCollider and DisableCollider toggle that collider and raise a separate state event only
 * when its enabled flag actually changes.
 */
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Events;
using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    [DisallowMultipleComponent]
    [DisallowMultipleComponentOfType(typeof(Collider))]
    public class TriggerZone : MonoBehaviour
    {
        [SerializeField]
        [Required(Message = "A trigger zone requires a collider component.")]
        private Collider _collider;

        [SerializeField] private TriggerEventHandler _onTriggerEnter;

        [SerializeField] private TriggerEventHandler _onTriggerStay;

        [SerializeField] private TriggerEventHandler _onTriggerExit;

        [SerializeField] private TriggerColliderStateEventHandler _onTriggerColliderStateChanged;

        // Properties
        public Collider Collider => _collider;

        public TriggerEventHandler OnTriggerEntered => _onTriggerEnter;

        public TriggerEventHandler OnTriggerStayed => _onTriggerStay;

        public TriggerEventHandler OnTriggerExited => _onTriggerExit;

        public TriggerColliderStateEventHandler OnTriggerColliderStateChanged => _onTriggerColliderStateChanged;

        // Methods
        protected virtual void Reset()
        {
            // Reusing OnValidate means a freshly added or reset component picks up its collider
            // and trigger flag at once.
            OnValidate();
        }

        protected virtual void OnValidate()
        {
            if (_collider == null)
            {
                // Only fills an empty reference, so a collider assigned by hand in the inspector
                // is kept.
                _collider = GetComponent<Collider>();
            }

            // Triggers should always have this enabled.
            if (_collider != null && !_collider.isTrigger)
            {
                // Without isTrigger the collider would block other bodies physically, and Unity
                // would send collision callbacks instead of the OnTrigger callbacks below.
                _collider.isTrigger = true;
            }
        }

        protected virtual void OnTriggerEnter(Collider otherCollider)
        {
            _onTriggerEnter.Invoke(this, otherCollider);
        }

        protected virtual void OnTriggerStay(Collider otherCollider)
        {
            _onTriggerStay.Invoke(this, otherCollider);
        }

        protected virtual void OnTriggerExit(Collider otherCollider)
        {
            _onTriggerExit.Invoke(this, otherCollider);
        }

        /// <summary>
        /// Enables the collider attached to this trigger zone.
        /// </summary>
        public void ResetCollider()
        {
            // Skipping a missing or already enabled collider ties the state event to real changes:
            // two calls in a row on a disabled collider raise it once, with true.
            if (_collider == null || _collider.enabled)
            {
                return;
            }

            _collider.enabled = true;
            _onTriggerColliderStateChanged.Invoke(this, true);
        }
        
        /// <summary>
        /// Disables the collider attached to this trigger zone.
        /// </summary>
        public void DisableCollider()
        {
            // Mirrors ResetCollider: a missing or already disabled collider causes no change and
            // no event.
            if (_collider == null || !_collider.enabled)
            {
                return;
            }

            _collider.enabled = false;
            _onTriggerColliderStateChanged.Invoke(this, false);
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    /// <summary>
    /// On and off graphics are shown by fading their alpha, so only one of them is visible once a
    /// fade ends.
    /// </summary>
    public class Switch : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        /// <summary>
        /// Transition mode for a Toggle component.
        /// </summary>
        public enum SwitchTransition
        {
            None,
            Fade
        }

        /// <summary>
        /// Function definition for a Toggle's OnValueChanged event.
        /// </summary>
        [Serializable]
        public class SwitchEvent : UnityEvent<bool>
        {
        }

        /// <summary>
        /// Graphic the toggle should be working with.
        /// </summary>
        public Graphic onGraphic;

        public Graphic offGraphic;

        [SerializeField] private bool m_IsOn;

        /// Transition mode for the toggle.
        public SwitchTransition switchTransition = SwitchTransition.Fade;

        /// <summary>
        /// Callback executed when the value of the toggle is changed.
        /// </summary>
        public SwitchEvent onValueChanged = new SwitchEvent();

        protected Switch()
        {
        }

        #region ICanvasElement Interface

        /// <summary>
        /// See ICanvasElement.Rebuild
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing)
        {
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        Transform ICanvasElement.transform
        {
            get { return transform; }
        }

        #endregion

        /// <summary>
        /// Re-enabling snaps the graphics to the stored state without a fade.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            PlayEffect(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// An animation may change the on graphic's alpha; a non-zero alpha is read as on. The
        /// field is set to that value and then Set is given the opposite, so the final stored state
        /// is the inverse of what the alpha showed and the callback fires.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            if (onGraphic != null)
            {
                bool oldValue = !Mathf.Approximately(onGraphic.canvasRenderer.GetColor().a, 0);
                if (m_IsOn != oldValue)
                {
                    m_IsOn = oldValue;
                    Set(!oldValue);
                }
            }

            base.OnDidApplyAnimationProperties();
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        /// <summary>
        /// Set isOn and invoke the onValueChanged callback.
        /// </summary>
        private void Set(bool value)
        {
            Set(value, true);
        }

        /// <summary>
        /// Set isOn and method for whether isOn should invoke onValueChanged callback.
        /// </summary>
        /// <param name="value">New value for isOn.</param>
        /// <param name="sendCallback">Should onValueChanged callback be invoked?</param>
        private void Set(bool value, bool sendCallback)
        {
            // Setting the same value does nothing, so no fade runs and no event is raised.
            if (m_IsOn == value)
                return;

            m_IsOn = value;
            // With the None transition the change is instant; otherwise the graphics fade over 0.1
            // seconds.
            PlayEffect(switchTransition == SwitchTransition.None);
            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

        void PlayEffect(bool instant)
        {
            if (onGraphic != null)
            {
                // The fade ignores time scale, so it still plays while the game is paused.
                onGraphic.CrossFadeAlpha(m_IsOn ? 1.0f : 0.0f, instant ? 0f : 0.1f, true);
            }

            if (offGraphic != null)
            {
                offGraphic.CrossFadeAlpha(m_IsOn ? 0.0f : 1.0f, instant ? 0f : 0.1f, true);
            }
        }

        /// <summary>
        /// Start overrides the base without calling it and only snaps the visuals to the stored
        /// state.
        /// </summary>
        protected override void Start()
        {
            PlayEffect(true);
        }

        private void InternalToggle()
        {
            // Clicks and submits are ignored while inactive or not interactable, but setting isOn
            // from code always applies.
            if (!IsActive() || !IsInteractable())
            {
                return;
            }

            isOn = !isOn;
        }

        /// <summary>
        /// React to clicks.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Non-left clicks do not toggle.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }
}

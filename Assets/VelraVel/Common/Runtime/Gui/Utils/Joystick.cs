using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(RectTransform))]
    public class Joystick : Selectable, IInitializePotentialDragHandler, IDragHandler, ICanvasElement
    {
        #region Fields

        [SerializeField] private RectTransform _handleRectTransform;

        [SerializeField] private Vector2 _minValue = -Vector2.one;

        [SerializeField] private Vector2 _maxValue = Vector2.one;

        [SerializeField] private Vector2 _currentValue = new Vector2(0.0f, 0.0f);

        [SerializeField] private CanvasGroup _canvasGroup;

        private float _radius;

        private RectTransform _handleContainerRectTransform;

        [SerializeField] private JoystickEvent _onValueChanged = new JoystickEvent();

        #endregion

        private Joystick()
        {
        }

        #region Properties

        /// <summary>
        /// The setter clamps to length 1, so (1, 1) becomes about (0.707, 0.707), then moves the
        /// handle and raises the event on every set, even when the value is unchanged.
        /// </summary>
        public Vector2 CurrentValue
        {
            get { return _currentValue; }
            set
            {
                _currentValue = Vector2.ClampMagnitude(value, 1.0f);
                UpdateVisuals();
                _onValueChanged.Invoke(_currentValue);
            }
        }

        public JoystickEvent OnValueChanged => _onValueChanged;

        #endregion

        #region Functions

        /// <summary>
        /// Updates the visuals of the joystick
        /// </summary>
        private void UpdateVisuals()
        {
            // Value times radius gives the handle offset; with a radius of 50, a value of (0.5, 0)
            // places the handle 25 units right of the container centre.
            _handleRectTransform.localPosition = CurrentValue * _radius;
        }

        /// <summary>
        /// Wrapper around attachments, so they are cached
        /// </summary>
        private void UpdateCachedReferences()
        {
            // A missing CanvasGroup is fetched or added here, so Toggle always has a group to
            // drive after OnEnable.
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }

            // The handle's parent is the drag area; without a parented handle dragging is ignored.
            if (_handleRectTransform != null && _handleRectTransform.parent != null)
            {
                _handleContainerRectTransform = _handleRectTransform.parent.GetComponent<RectTransform>();
            }
            else
            {
                _handleContainerRectTransform = null;
            }
        }

        /// <summary>
        /// Function to find if the current pointer event given should drag.
        /// </summary>
        /// <param name="eventData">The event data used to determine if we can drag.</param>
        private bool CanDrag(PointerEventData eventData)
        {
            // Only the left button, or touch which reports as left, moves the stick.
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        /// <summary>
        /// Function to update the drag
        /// </summary>
        /// <param name="eventData">The event data used to determine where we are going to drag to.</param>
        /// <param name="cam">The current camera used to determine where we are dragging.</param>
        private void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            if (_handleContainerRectTransform == null)
            {
                return;
            }

            Vector2 localMousePosition;
            if (
                !RectTransformUtility.ScreenPointToLocalPointInRectangle(_handleContainerRectTransform,
                    eventData.position, cam, out localMousePosition))
            {
                return;
            }

            // The local position is divided by the radius and each axis clamped to its own min and
            // max, so the range is a box before CurrentValue clamps it to a circle.
            float x = Mathf.Clamp(localMousePosition.x / _radius, _minValue.x, _maxValue.x);
            float y = Mathf.Clamp(localMousePosition.y / _radius, _minValue.y, _maxValue.y);
            CurrentValue = new Vector2(x, y);
            UpdateVisuals();
        }

        /// <summary>
        /// This function is called when the object becomes enabled and active.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UpdateCachedReferences();
        }

        /// <summary>
        /// This callback is called if an associated RectTransform has its dimensions changed.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            if (!IsActive() || _handleContainerRectTransform == null)
            {
                return;
            }

            // Radius is half the shorter side of the container, e.g. a 200 by 120 rect gives 60.
            // It stays 0 until the dimensions change while active, and dividing by 0 in UpdateDrag
            // then yields infinity.
            _radius = Mathf.Abs(Mathf.Min(_handleContainerRectTransform.rect.size.x, _handleContainerRectTransform.rect.size.y) /
                               2.0f);
        }

        /// <summary>
        /// The three ICanvasElement members are required by the interface and left empty.
        /// </summary>
        public void LayoutComplete()
        {
            //Do nothing
        }

        public void GraphicUpdateComplete()
        {
            //Do nothing
        }

        public void Rebuild(CanvasUpdate executing)
        {
            //Do nothing
        }

        /// <summary>
        /// Handling for when the object is being Dragged.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (!CanDrag(eventData))
            {
                return;
            }

            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        /// <summary>
        /// Called by the EventSystem when a Drag event is about to begin.
        /// </summary>
        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // Turning off the drag threshold makes the handle follow from the first pixel of
            // movement.
            eventData.useDragThreshold = false;
        }

        /// <summary>
        /// Function to handle down presses
        /// </summary>
        /// <param name="eventData">Event data used to handle the pointer</param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!CanDrag(eventData))
            {
                return;
            }

            // The base press is applied only for accepted presses, so other buttons leave the
            // selection state untouched.
            base.OnPointerDown(eventData);

            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        /// <summary>
        /// Toggles visibility of joystick.
        /// </summary>
        public void Toggle(bool show)
        {
            _canvasGroup.alpha = show ? 1.0f : 0.0f;
            _canvasGroup.interactable = show;
            _canvasGroup.blocksRaycasts = show;
        }

        #endregion

        #region Nested Types

        [System.Serializable]
        public class JoystickEvent : UnityEvent<Vector2>
        {
        }

        #endregion
    }
}

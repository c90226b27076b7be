/*
 * Turns a CanvasGroup into a menu that can be shown and hidden, and optionally hidden again when
 * the player presses outside it. Toggle flips visibility, and when the menu opens it arms
 * outside-press detection only after the current frame ends. Update then tests the first touch and
 * the left mouse press against the listed rects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseInGameMenu : Selectable
    {
        [SerializeField] protected bool _hideWhenInputOutside;

        [SerializeField] protected CanvasGroup _canvasGroup;

        [SerializeField] protected RectTransform[] _checkListRectTransforms;

        private bool _checkForInput;

        /// <summary>
        /// Counts as showing only when it is both interactable and at least partly visible.
        /// </summary>
        public bool IsShowing => _canvasGroup.interactable && _canvasGroup.alpha > 0f;

        private void Update()
        {
            if (!IsActive() || !_checkForInput || !_hideWhenInputOutside)
            {
                return;
            }

            if (Input.touchCount > 0)
            {
                if (!IsValid(Input.GetTouch(0).position))
                {
                    Toggle();
                    // Returning here stops the mouse check from toggling a second time in the same
                    // frame.
                    return;
                }
            }

            if (Input.GetMouseButtonDown(0) && !IsValid(Input.mousePosition))
            {
                Toggle();
            }
        }

        /// <summary>
        /// With an empty list no point is ever inside, so any press hides the menu.
        /// </summary>
        private bool IsValid(Vector2 screenPosition)
        {
            foreach (var rt in _checkListRectTransforms)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(rt, screenPosition))
                {
                    return true;
                }
            }

            return false;
        }

        //Wait for the end of this frame so that we skip the toggle on button up frame
        private System.Collections.IEnumerator ActivateInput()
        {
            yield return new WaitForEndOfFrame();
            _checkForInput = true;
        }

        public virtual void Toggle()
        {
            if (_canvasGroup.interactable)
            {
                _checkForInput = false;
            }
            else
            {
                StartCoroutine(ActivateInput());
            }

            // Snaps alpha to 0 only when it is already near 1, so 0.5 becomes 1.
            _canvasGroup.alpha = Mathf.Abs(_canvasGroup.alpha - 1f) < 0.01f ? 0f : 1f;
            _canvasGroup.interactable = !_canvasGroup.interactable;
            _canvasGroup.blocksRaycasts = !_canvasGroup.blocksRaycasts;
        }
    }
}

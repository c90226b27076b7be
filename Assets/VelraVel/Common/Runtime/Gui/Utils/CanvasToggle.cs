/*
 * Shows or hides a CanvasGroup. With an Animator it sets "Show" and waits real time for the
 * current clip. Without one it sets alpha, interaction and raycasts directly. _isShowing changes
 * only when the coroutine ends, so a toggle during the wait repeats the same target.
 */
using System.Collections;
using UnityEngine;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasToggle : MonoBehaviour
    {
        [SerializeField] private bool _isShowing;

        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private Animator _animator;

        public bool IsShowing => _isShowing;
        
        private IEnumerator Toggle(bool show)
        {
            if (_animator != null)
            {
                _animator.SetBool("Show", show);
                yield return new WaitForEndOfFrame();
                float clipLength = _animator.GetCurrentAnimatorStateInfo(0).length;
                // Real-time waiting ignores Time.timeScale, so this finishes even while the game
                // is paused.
                yield return new WaitForSecondsRealtime(clipLength);
            }
            else
            {
                _canvasGroup.alpha = show ? 1.0f : 0.0f;
                _canvasGroup.interactable = show;
                _canvasGroup.blocksRaycasts = show;
            }

            _isShowing = show;
        }

        public void Toggle()
        {
            StartCoroutine(Toggle(!_isShowing));
        }
    }
}

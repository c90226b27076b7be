/*
 * Drives the level-failed screen with one reusable DOTween tween that fades its canvas group to
 * full alpha over 0.5 s. Playing forward creates the tween on first use, blocks the touch
 * controller's input, hides the notification and plays the failure sound. The screen becomes
 * interactive when the forward fade ends. Playing backwards makes the screen non-interactive
 * first, then runs the same tween in reverse, so it needs an earlier forward play to have created
 * the tween.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LevelFailedSequence : MonoBehaviour
{
    [SerializeField] private CanvasGroup _levelFailedCanvasGroup;
    [SerializeField] private CanvasGroup _touchControllerCanvasGroup;

    [SerializeField] private AudioSource _audioSource;

    [SerializeField] private NotificationTween _notificationTween;

    /// <summary>
    /// Shared between forward and backward play; it is null until the first forward play and
    /// becomes null again after OnDisable.
    /// </summary>
    private Tweener _tween;

    private void Reset()
    {
        InitialiseSerializedFields();
    }

    private void OnValidate()
    {
        InitialiseSerializedFields();
    }

    private void OnEnable()
    {
        InitialiseSerializedFields();
    }

    private void OnDisable()
    {
        // Ends the fade when the object is disabled; the next forward play makes a new tween.
        if (_tween != null) _tween.Kill();
        _tween = null;
    }

    private void InitialiseSerializedFields()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }
    }

    // Canvas group alpha
    private static float GetAlphaForCanvasGroup(CanvasGroup canvasGroup)
    {
        return canvasGroup.alpha;
    }

    private float GetLevelFailedCanvasGroupAlpha()
    {
        return GetAlphaForCanvasGroup(_levelFailedCanvasGroup);
    }

    private static void SetAlphaForCanvasGroup(CanvasGroup canvasGroup, float alpha)
    {
        canvasGroup.alpha = alpha;
    }

    private void SetLevelFailedCanvasGroupAlpha(float alpha)
    {
        SetAlphaForCanvasGroup(_levelFailedCanvasGroup, alpha);
    }

    private void OnSequenceCompleteForward()
    {
        _levelFailedCanvasGroup.blocksRaycasts = _levelFailedCanvasGroup.interactable = true;
    }

    private void SetUpForForwardPlay()
    {
        _touchControllerCanvasGroup.blocksRaycasts = _touchControllerCanvasGroup.interactable = false;

        if (_notificationTween != null)
        {
            _notificationTween.ForceHide();
        }

        if (_audioSource != null)
        {
            _audioSource.Play();
        }

        // Registered on every forward play; DOTween's OnComplete replaces the previous callback
        // rather than adding another one.
        _tween.OnComplete(OnSequenceCompleteForward);
    }

    private void SetUpForBackwardsPlay()
    {
        // Input is disabled before the reverse fade begins, so the screen can't be used while it
        // fades away.
        _levelFailedCanvasGroup.blocksRaycasts = _levelFailedCanvasGroup.interactable = false;
    }

    private void CreateSequence()
    {
        // The getter lets DOTween read the group's alpha when the tween starts, and that value is
        // the point the backwards play returns to.
        _tween = DOTween.To(GetLevelFailedCanvasGroupAlpha, SetLevelFailedCanvasGroupAlpha, 1.0f, 0.5f)
            .SetEase(Ease.InOutQuad);
    }

    public void PlaySequenceForward()
    {
        if (_tween == null)
        {
            CreateSequence();
        }

        // Setup has to run after the tween exists, because it attaches the completion callback to
        // it.
        SetUpForForwardPlay();
        _tween.PlayForward();
    }

    public void PlaySequenceBackwards()
    {
        if (_tween == null)
        {
            Debug.LogFormat(this, "Cannot play the sequence backwards because the sequence is null.");
            return;
        }

        SetUpForBackwardsPlay();
        _tween.PlayBackwards();
    }
}

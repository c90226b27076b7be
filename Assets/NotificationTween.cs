/*
 * Slides a notification panel in from off-screen left, holds it, then slides it back out, using
 * one DOTween sequence built per Show call. Setup runs after each enable's first frame and sets
 * the off-screen distance from the canvas width. Show uses that distance, so it should run after
 * Setup has finished. Clicking the panel pauses or resumes the sequence together with game time,
 * and ForceHide snaps it back to the start.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(Button))]
public class NotificationTween : MonoBehaviour
{
    [SerializeField]
    private RectTransform _canvasRectTransform;

    [SerializeField]
    private RectTransform _rectTransform;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private Ease _tweenShowEase;

    [SerializeField]
    private Ease _tweenHideEase;

    [SerializeField]
    private float _tweenDuration;

    [SerializeField]
    private float _pauseDuration;

    private float _translation;
    private Sequence _sequence;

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

        StartCoroutine(Setup());
        _button.onClick.AddListener(HandleOnClick);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(HandleOnClick);
    }

    private void InitialiseSerializedFields()
    {
        if (null == _rectTransform)
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        if (null == _button)
        {
            _button = GetComponent<Button>();
        }
    }

    /// <summary>
    /// A click toggles the sequence pause, freezing game time while it is paused, so a second click
    /// resumes both the slide and time.
    /// </summary>
    private void HandleOnClick()
    {
        Time.timeScale = _sequence.IsPlaying() ? 0.0f : 1.0f;

        _sequence.TogglePause();
    }

    private IEnumerator Setup()
    {
        // Waits until the end of the frame so the canvas RectTransform has its laid-out size
        // before it is measured.
        yield return new WaitForEndOfFrame();

        if (null == _canvasRectTransform)
        {
            yield break;
        }

        // This is the width of the panel's anchor span in canvas units. With a 1080-wide canvas
        // and anchors from 0.1 to 0.9, 1080 × 0.8 = 864, so the panel is parked at x = -864, fully
        // to the left.
        _translation = _canvasRectTransform.sizeDelta.x * (_rectTransform.anchorMax.x - _rectTransform.anchorMin.x);
        _rectTransform.anchoredPosition = new Vector2(-_translation, 0.0f);
    }

    public void Show()
    {
        _sequence = DOTween.Sequence()
                            .SetEase(Ease.Linear)
                            .SetAutoKill(true);

        Tweener showTweener = _rectTransform.DOAnchorPosX(0.0f, _tweenDuration)
                                            .SetEase(_tweenShowEase);
        Tweener hideTweener = _rectTransform.DOAnchorPosX(-_translation, _tweenDuration)
                                            .SetEase(_tweenHideEase);

        _sequence.Append(showTweener)
                    .AppendInterval(_pauseDuration)
                    .Append(hideTweener)
                    .Play();
    }

    public void ForceHide()
    {
        if (null == _sequence)
        {
            return;
        }

        // Rewinding, delays included, returns the panel to the sequence's start, which is the
        // off-screen position.
        _sequence.Rewind(true);
    }

    public void TogglePauseSequence()
    {
        _sequence.TogglePause();
    }
}

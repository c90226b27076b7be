/*
 * Runs the countdown before play. Each second a number is shown, beeped, scaled up and faded out.
 * Then "Fly!" appears while the touch controls fade in and become usable, and last the countdown
 * UI is hidden. One looping one-second sequence drives all of this, and each loop end calls
 * StepComplete, which counts down and chooses what to show. PlaySequenceForward must run first to
 * build the sequence, Restart replays it, and disabling the object kills it.
 */
using DG.Tweening;
using VelraVel.Common.Runtime.Singletons;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class IntroSequence : MonoBehaviour
{
    [SerializeField]
    private int _countdownStart = 3; 
    [SerializeField]
    private CanvasGroup _countDownCanvasGroup;
    [SerializeField]
    private CanvasGroup _touchControllerCanvasGroup;
    [SerializeField]
    private RectTransform _countdownTextRectTransform;
    [SerializeField]
    private TextMeshProUGUI _countdownText;
    [SerializeField]
    private AudioSource _audioSource;

    /// <summary>
    /// Starts at _countdownStart and drops by one per loop: at 0 "Fly!" is shown, and at -1 the
    /// countdown is hidden.
    /// </summary>
    private int _countdown;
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
    }

    private void OnDisable()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
    }

    private void InitialiseSerializedFields()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }
    }
    /// <summary>
    /// Traced with _countdownStart 3: play opens on "3", and the loop ends then give 2 and 1 (beep
    /// and number), 0 ("Fly!" and the controls fade in), and -1 (countdown hidden).
    /// </summary>
    private void StepComplete()
    {
        // Change the step counter
        _countdown--;

        #region Conditional Checks To Determine What Countdown Number To Display
        // Setting text to fly and turning on the touch controller
        if (_countdown == 0)
        {
            _countdownText.text = "Fly!";

            Tweener canvasTween = _touchControllerCanvasGroup.DOFade(1.0f, 0.25f);
            canvasTween.SetEase(Ease.InOutQuad);
            canvasTween.SetAutoKill(true);
            canvasTween.OnComplete(SetTouchControlInteractable);

            canvasTween.Play();

            return;
        }

        // Disabling the countdown UI
        if (_countdown == -1)
        {
            _countDownCanvasGroup.alpha = 0.0f;
            return;
        }
        
        // Starting the countdown beep
        if (_audioSource != null)
        {
            _audioSource.Play();
        }
        
        // Change the countdown number
        _countdownText.text = _countdown.ToString();
        #endregion
    }

    /// <summary>
    /// The touch controls accept input only after their 0.25 second fade ends, and only then is the
    /// level controller told the intro has finished.
    /// </summary>
    private void SetTouchControlInteractable()
    {
        _touchControllerCanvasGroup.blocksRaycasts = _touchControllerCanvasGroup.interactable = true;
        BaseGameobjectSingleton<LevelController>.Instance.CompleteIntroSequence();
    }

    private float GetCountdownAlpha()
    {
        return _countdownText.color.a;
    }

    private void SetCountdownAlpha(float alpha)
    {
        Color countdownTextColor = _countdownText.color;
        countdownTextColor.a = alpha;
        _countdownText.color = countdownTextColor;
    }

    private void CreateSequence()
    {
        _sequence = DOTween.Sequence().SetEase(Ease.Linear);

        Tweener scaleTween = _countdownTextRectTransform.DOScale(2.0f, 1.0f).SetEase(Ease.Linear);

        // Alpha goes through a getter and setter pair so only the alpha channel changes and the
        // rest of the text colour is kept.
        Tweener fadeTween = DOTween.To(GetCountdownAlpha, SetCountdownAlpha, 0.0f, 1.0f).SetEase(Ease.Linear);

        _sequence.Append(scaleTween).Join(fadeTween);
        // Each loop lasts one second, so the whole countdown takes _countdownStart + 1 seconds.
        _sequence.SetLoops(_countdownStart + 1); // Adding of 1 as the extra reset icon
    }

    private void SetUpForForwardPlay()
    {
        // Setting the current countdown
        _countdown                          = _countdownStart;
        _countdownText.text                 = _countdown.ToString();

        _countDownCanvasGroup.alpha         = 1.0f;

        // Turning the raycast blocking off in the touch controller
        _touchControllerCanvasGroup.interactable    = _touchControllerCanvasGroup.blocksRaycasts = false;
        _touchControllerCanvasGroup.alpha           = 0.0f;

        // Starting the countdown beep
        if (_audioSource != null)
        {
            _audioSource.Play();
        }

        // Attached here so the step handler is in place before each forward play or restart.
        _sequence.OnStepComplete(StepComplete);
    }

    public void PlaySequenceForward()
    {
        if (_sequence == null)
        {
            CreateSequence();
        }

        SetUpForForwardPlay();

        _sequence.PlayForward();
    }

    public void Restart()
    {
        // The sequence exists only after PlaySequenceForward, and OnDisable sets it back to null,
        // so after a disable the forward play has to run again.
        if (_sequence == null)
        {
            Debug.LogFormat(this, "Cannot play the sequence backwards because the sequence is null.");
            return;
        }

        SetUpForForwardPlay();

        // Restarting rewinds to the first loop, and SetUpForForwardPlay has already reset the
        // counter and UI, so the loops and the numbers line up again.
        _sequence.Restart(true);
    }
}

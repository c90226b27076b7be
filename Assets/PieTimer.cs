/*
 * Runs a countdown on a filled Image. On every enable it restores the image's first-seen fill and
 * colour, then tweens fill amount and hue together over _tweenDuration. When the sequence
 * completes it resets time scale, hides itself and asks LevelManager to load the main menu.
 * Disabling kills the running sequence, so the next enable starts over.
 */
using DG.Tweening;
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PieTimer : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private float _tweenDuration;
    [SerializeField][Range(0.0f, 1.0f)]
    private float _targetFillAmount;
    [SerializeField]
    private Color _targetColour;

    private bool _alreadySetup;

    private float _originalFillAmount;
    private Color _originalColour;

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
        Setup();

        _sequence = DOTween.Sequence()
                    .SetEase(Ease.Linear)
                    .SetAutoKill(true);

        _sequence.OnComplete(OnComplete);

        Tweener fillAmountTweener = _image.DOFillAmount(_targetFillAmount, _tweenDuration)
                                        .SetEase(Ease.Linear)
                                        .SetAutoKill(true);

        // Only the target colour's hue is used; saturation and brightness keep whatever the image
        // has at each step.
        Color.RGBToHSV(_targetColour, out float h, out _, out _);
        // Hue is tweened as a plain number and never wraps past 1. Going from green (about 0.33)
        // to red (0), it passes through yellow hues on the way.
        Tweener colourTweener = DOTween.To(GetHue, SetHue, h, _tweenDuration)
                                        .SetEase(Ease.Linear)
                                        .SetAutoKill(true);

        _sequence.Append(fillAmountTweener)
                    .Join(colourTweener)
                    .Play();
    }

    private void OnDisable()
    {
        if (null == _sequence)
        {
            return;
        }

        _sequence.Kill();
    }

    private void InitialiseSerializedFields()
    {
        if (null != _image)
        {
            return;
        }

        _image = GetComponent<Image>();
    }

    /// <summary>
    /// The first call records the Inspector values as the originals; later calls put them back, so
    /// each run starts from the same fill and colour.
    /// </summary>
    private void Setup()
    {
        if (_alreadySetup)
        {
            _image.fillAmount = _originalFillAmount;
            _image.color = _originalColour;

            return;
        }

        _originalFillAmount = _image.fillAmount;
        _originalColour = _image.color;

        _alreadySetup = true;
    }

    private float GetHue()
    {
        Color.RGBToHSV(_image.color, out float h, out _, out _);
        return h;
    }

    private void SetHue(float desiredHue)
    {
        Color.RGBToHSV(_image.color, out _, out float s, out float v);

        _image.color = Color.HSVToRGB(desiredHue, s, v);
    }

    private void OnComplete()
    {
        // Puts time scale back to 1 before leaving, since NotificationTween clicks can leave it at
        // 0.
        Time.timeScale = 1.0f;

        gameObject.SetActive(false);
        BaseGameobjectSingleton<LevelManager>.Instance.LoadMainMenu();
    }
}

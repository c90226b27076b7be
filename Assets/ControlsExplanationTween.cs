/*
 * Builds one DOTween timeline that explains a control scheme. A border fades in, then the top
 * stick moves while the top plane tilts, then the bottom stick and plane do the same. All four
 * return to rest together, and the border fades out. The reverse variant moves the sticks the
 * other way. ControlsChoiceTween nests two of these timelines, one of each kind, in its looping
 * sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ControlsExplanationTween : MonoBehaviour
{
    [SerializeField]
    private bool _isReverse;
    [SerializeField]
    private float _delayBetweenResetAndBorderFadeOut;
    [SerializeField]
    private float _delayBetweenBorderFadeInAndBeginningOfSequence;

    [Header("Border")]
    [SerializeField]
    private Image _border;
    [SerializeField]
    private Ease _borderTweenEase;
    [SerializeField]
    private float _borderTweenDuration;

    [Header("Sticks")]
    [SerializeField]
    private RectTransform _topStick;
    [SerializeField]
    private RectTransform _bottomStick;

    [Space]
    [SerializeField]
    private float _yStickTranslation;

    [Space]
    [SerializeField]
    private Ease _stickTweenEase;
    [SerializeField]
    private float _stickTweenDuration;

    [Header("Planes")]
    [SerializeField]
    private RectTransform _topPlane;
    [SerializeField]
    private RectTransform _bottomPlane;

    [Space]
    [SerializeField]
    private float _zPlaneRotation;

    [Space]
    [SerializeField]
    private Ease _planeTweenEase;
    [SerializeField]
    private float _planeTweenDelay;
    [SerializeField]
    private float _planeTweenDuration;

    private void ResetItems()
    {
        // Setting the local positions of the sticks to zero
        _topStick.localPosition = _bottomStick.localPosition = Vector3.zero;

        // Setting the planes local rotation to zero - aka default orientation
        _topPlane.localRotation = _bottomPlane.localRotation = Quaternion.identity;
    }

    public Sequence CreateSequence()
    {
        // Flipping the sign sends the top stick down and the bottom stick up; with a translation
        // of 50 the top goes to -50 and the bottom to +50.
        if (_isReverse)
        {
            _yStickTranslation = -_yStickTranslation;
        }

        // A Linear ease on the outer sequence leaves the timing of its children as it is, so each
        // child keeps its own ease.
        Sequence sequence = DOTween.Sequence().SetEase(Ease.Linear).SetAutoKill();

        #region Border Tween
        Tweener borderTweenIn = _border.DOFade(1.0f, _borderTweenDuration);
        borderTweenIn.SetEase(_borderTweenEase);

        Tweener borderTweenOut = _border.DOFade(0.0f, _borderTweenDuration);
        borderTweenOut.SetEase(_borderTweenEase);
        #endregion

        #region Stick Tween
        // Tween in and out for top stick
        Tweener topStickTweenIn = _topStick.DOLocalMoveY(_yStickTranslation, _stickTweenDuration);
        topStickTweenIn.SetEase(_stickTweenEase);

        Tweener topStickTweenOut = _topStick.DOLocalMoveY(0.0f, _stickTweenDuration);
        topStickTweenOut.SetEase(_stickTweenEase);

        // Tween in and out for bottom stick
        Tweener bottomStickTweenIn = _bottomStick.DOLocalMoveY(-_yStickTranslation, _stickTweenDuration);
        bottomStickTweenIn.SetEase(_stickTweenEase);

        Tweener bottomStickTweenOut = _bottomStick.DOLocalMoveY(0.0f, _stickTweenDuration);
        bottomStickTweenOut.SetEase(_stickTweenEase);
        #endregion


        #region Planes
        // Tween top plane in and out
        Tweener topPlaneTweenIn = _topPlane.DOLocalRotate(Vector3.forward * -_zPlaneRotation, _planeTweenDuration);
        // The top plane turns to minus the angle about the z axis and the bottom plane to plus it,
        // so the two tilt opposite ways; an angle of 15 gives -15 and +15 degrees.
        topPlaneTweenIn.SetEase(_planeTweenEase);
        // Joined tweens start together, so this delay makes the plane tilt begin _planeTweenDelay
        // after its stick starts moving.
        topPlaneTweenIn.SetDelay(_planeTweenDelay);

        Tweener topPlaneTweenOut = _topPlane.DOLocalRotate(Vector3.zero, _planeTweenDuration);
        topPlaneTweenOut.SetEase(_planeTweenEase);
        topPlaneTweenOut.SetDelay(_planeTweenDelay);

        // Tween bottom plane in and out
        Tweener bottomPlaneTweenIn = _bottomPlane.DOLocalRotate(Vector3.forward * _zPlaneRotation, _planeTweenDuration);
        bottomPlaneTweenIn.SetEase(_planeTweenEase);
        bottomPlaneTweenIn.SetDelay(_planeTweenDelay);

        Tweener bottomPlaneTweenOut = _bottomPlane.DOLocalRotate(Vector3.zero, _planeTweenDuration);
        bottomPlaneTweenOut.SetEase(_planeTweenEase);
        bottomPlaneTweenOut.SetDelay(_planeTweenDelay);

        // Creating a sequence for the plane rotation
        Sequence planeRotation = DOTween.Sequence().SetEase(Ease.Linear).SetAutoKill();
        // The four return tweens are joined so the sticks and planes all head back to rest at
        // once. Wrapping them in their own sequence lets the outer timeline append them as a
        // single step. The plane returns keep their delay, so they still lag behind the sticks.
        planeRotation.Append(topStickTweenOut).Join(topPlaneTweenOut).Join(bottomStickTweenOut).Join(bottomPlaneTweenOut);
        #endregion

        // Setting up the entire sequence for a tween
        sequence.Append(borderTweenIn).AppendInterval(_delayBetweenBorderFadeInAndBeginningOfSequence)
                .Append(topStickTweenIn).Join(topPlaneTweenIn)
                .AppendInterval(1.0f) // Delay between rotating to tilt to untilt
                .Append(bottomStickTweenIn).Join(bottomPlaneTweenIn)
                .AppendInterval(1.0f) // Delay between rotating to tilt to untilt
                .Append(planeRotation)
                .AppendInterval(_delayBetweenResetAndBorderFadeOut).Append(borderTweenOut);

        // The caller nests this sequence in its own timeline, and that outer sequence then drives
        // its playback.
        return sequence;
    }
}

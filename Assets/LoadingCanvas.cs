/*
 * Fades a full-screen CanvasGroup in and out with one DOTween alpha tween, played forward to show
 * and backwards to hide. Initialise builds the tween once, and its update, complete and rewind
 * callbacks keep IsVisible and the group's input blocking in step with the fade direction. Callers
 * run FadeInCoroutine or FadeOutCoroutine, which yield each frame until IsVisible flips. When the
 * fade-out finishes, LevelController is told.
 */
using DG.Tweening;
using VelraVel.Common.Runtime.Singletons;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class LoadingCanvas : BaseGameobjectSingleton<LoadingCanvas>
{
    [SerializeField]
    private CanvasGroup _canvasGroup;
    private Tween _fadeTween;

    public bool IsVisible { get; private set; }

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

    private void InitialiseSerializedFields()
    {
        if (null != _canvasGroup)
        {
            return;
        }

        _canvasGroup = GetComponent<CanvasGroup>();
    }

    private float GetCanvasGroupAlpha()
    {
        return _canvasGroup.alpha;
    }

    private void SetCanvasGroupAlpha(float alpha)
    {
        _canvasGroup.alpha = alpha;
    }

    /// <summary>
    /// Runs on every tween update. While playing forward it turns on interaction and raycast
    /// blocking, so input behind the canvas is caught for the whole fade-in; while playing
    /// backwards it changes nothing.
    /// </summary>
    private void OnTweenStarted()
    {
        if (_fadeTween.isBackwards)
        {
            return;
        }

        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;
    }

    private void OnFadeInComplete()
    {
        IsVisible = true;
    }

    private void OnFadeOutComplete()
    {
        IsVisible = false;

        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;
    }

    protected override void Initialise()
    {
        // Tweens alpha from its value at tween start up to 1 over one second. The fade-out reuses
        // this tween in reverse rather than building a second one.
        _fadeTween = DOTween.To(GetCanvasGroupAlpha, SetCanvasGroupAlpha, 1.0f, 1.0f);
        _fadeTween.OnUpdate(OnTweenStarted);
        _fadeTween.OnComplete(OnFadeInComplete);
        // OnRewind fires when backwards play reaches the start, which is where the fade-out ends.
        _fadeTween.OnRewind(OnFadeOutComplete);
    }

    protected override void CleanUp()
    {
        if (null == _fadeTween)
        {
            return;
        }

        _fadeTween.Kill();
    }

    public IEnumerator FadeInCoroutine()
    {
        _fadeTween.PlayForward();

        while (false == IsVisible)
        {
            yield return null;
        }
    }

    public IEnumerator FadeOutCoroutine()
    {
        _fadeTween.PlayBackwards();

        while (IsVisible)
        {
            yield return null;
        }

        LevelController levelController = BaseGameobjectSingleton<LevelController>.Instance;
        if (null != levelController)
        {
            levelController.LoadingCanvasFadeOutComplete();
        }
    }
}

/*
 * Plays the level-complete transition when LevelController raises its completion event. It
 * refreshes the stats label and blocks input on the stats and touch-controller canvas groups. A
 * DOTween sequence then fades those two groups out together over 0.5 s, and after that fades the
 * level-complete screen in over another 0.5 s. The level-complete screen only starts receiving
 * raycasts and input once the whole sequence completes, so its buttons can't be pressed while it
 * is still fading in.
 */
using DG.Tweening;
using UnityEngine;

public class LevelCompleteSequence : MonoBehaviour
{
    [SerializeField] private CanvasGroup _statsCanvasGroup;
    [SerializeField] private CanvasGroup _touchControllerCanvasGroup;
    [SerializeField] private CanvasGroup _levelCompleteScreenCanvasGroup;

    [SerializeField] private LevelCompletionStats _levelCompletionStats;

    /// <summary>
    /// Subscribes through the singleton, so LevelController.Instance must exist when this component
    /// is enabled.
    /// </summary>
    private void OnEnable()
    {
        LevelController.Instance.OnLevelComplete.AddListener(StartSequence);
    }

    private void OnDisable()
    {
        // The null check lets unsubscribing run even when no controller instance is available.
        LevelController instance = LevelController.Instance;
        if (instance != null) instance.OnLevelComplete.RemoveListener(StartSequence);
    }

    private static float GetAlphaForCanvasGroup(CanvasGroup canvasGroup)
    {
        return canvasGroup.alpha;
    }

    private float GetStatsCanvasGroupAlpha()
    {
        return GetAlphaForCanvasGroup(_statsCanvasGroup);
    }

    private float GetTouchControllerCanvasGroupAlpha()
    {
        return GetAlphaForCanvasGroup(_touchControllerCanvasGroup);
    }

    private float GetLevelCompleteCanvasGroupAlpha()
    {
        return GetAlphaForCanvasGroup(_levelCompleteScreenCanvasGroup);
    }

    private static void SetAlphaForCanvasGroup(CanvasGroup canvasGroup, float alpha)
    {
        canvasGroup.alpha = alpha;
    }

    private void SetStatsCanvasGroupAlpha(float alpha)
    {
        SetAlphaForCanvasGroup(_statsCanvasGroup, alpha);
    }

    private void SetTouchControllerCanvasGroupAlpha(float alpha)
    {
        SetAlphaForCanvasGroup(_touchControllerCanvasGroup, alpha);
    }

    private void SetLevelCompleteCanvasGroupAlpha(float alpha)
    {
        SetAlphaForCanvasGroup(_levelCompleteScreenCanvasGroup, alpha);
    }

    private void OnSequenceComplete()
    {
        _levelCompleteScreenCanvasGroup.blocksRaycasts = _levelCompleteScreenCanvasGroup.interactable = true;
    }

    public void StartSequence()
    {
        if (_levelCompletionStats != null)
        {
            _levelCompletionStats.UpdateStats();
        }

        // Input is cut off at once, before any fading starts, so nothing on the fading HUD can be
        // pressed during the transition.
        _statsCanvasGroup.blocksRaycasts = _statsCanvasGroup.interactable = false;
        _touchControllerCanvasGroup.blocksRaycasts = _touchControllerCanvasGroup.interactable = false;

        // The InOutQuad ease is set on the sequence's timeline as a whole, and SetAutoKill lets
        // DOTween dispose of the sequence once it completes.
        Sequence tweenSequence = DOTween.Sequence().SetEase(Ease.InOutQuad).SetAutoKill();
        // The getter/setter pair lets DOTween read the group's current alpha as the start value,
        // so each fade begins from whatever alpha the group has when the tween starts.
        Tweener statsFadeOut = DOTween.To(GetStatsCanvasGroupAlpha, SetStatsCanvasGroupAlpha, 0.0f, 0.5f);
        Tweener touchControllerFadeOut = DOTween.To(GetTouchControllerCanvasGroupAlpha, SetTouchControllerCanvasGroupAlpha, 0.0f, 0.5f);
        Tweener levelCompleteScreenFadeIn = DOTween.To(GetLevelCompleteCanvasGroupAlpha, SetLevelCompleteCanvasGroupAlpha, 1.0f, 0.5f);
        // Append then Join puts both fade-outs at time 0, and the second Append starts the fade-in
        // at 0.5 s, so the whole run lasts 1 s before OnSequenceComplete fires.
        tweenSequence.Append(statsFadeOut).Join(touchControllerFadeOut).Append(levelCompleteScreenFadeIn).OnComplete(OnSequenceComplete).Play();
    }
}

/*
 * Loops a demonstration of both control schemes without end: the default explanation sequence, a
 * pause, the reverse one, another pause, then back to the start. The looping sequence is built
 * once, on the first enable, replayed on each later enable, and rewound to its start on disable.
 */
using DG.Tweening;
using UnityEngine;

public class ControlsChoiceTween : MonoBehaviour
{
    [SerializeField]
    private float _delayBetweenEachExplanationSequence;
    [SerializeField]
    private ControlsExplanationTween _defaultControlsExplanationTween;
    [SerializeField]
    private ControlsExplanationTween _reverseControlsExplanationTween;

    private Sequence _sequence;

    private void OnEnable()
    {
        if (_sequence == null)
        {
            _sequence = DOTween.Sequence().SetEase(Ease.Linear).SetAutoKill();
            // A loop count of -1 repeats forever, so the sequence only stops when it is rewound or
            // killed.
            _sequence.SetLoops(-1, LoopType.Restart);
            _sequence.Append(_defaultControlsExplanationTween.CreateSequence()).AppendInterval(_delayBetweenEachExplanationSequence)
                     .Append(_reverseControlsExplanationTween.CreateSequence()).AppendInterval(_delayBetweenEachExplanationSequence);
        }

        _sequence.Play();
    }

    private void OnDisable()
    {
        _sequence.Rewind(true);
    }

    private void OnDestroy()
    {
        _sequence.Kill();
    }

    public void SaveButtonClicked()
    {
        gameObject.SetActive(false);
        // Restores normal game speed when the panel is dismissed.
        Time.timeScale = 1.0f;
    }
}

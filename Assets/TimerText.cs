/*
 * Writes LevelController's timer into the label each frame as minutes:seconds.milliseconds. While
 * that timer is null, the text keeps its last value.
 */
using VelraVel.Common.Runtime.Singletons;
using System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TimerText : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _text;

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

    private void Update()
    {
        Timer timer = BaseGameobjectSingleton<LevelController>.Instance.Timer;
        if (null == timer)
        {
            return;
        }

        TimeSpan timeSpan = timer.ElapsedTime;
        // TimeSpan.Minutes excludes whole hours, so 1 h 2 min 3.5 s shows as 02:03.500.
        _text.text = string.Format("{0:00}:{1:00}.{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
    }

    private void InitialiseSerializedFields()
    {
        if (null != _text)
        {
            return;
        }

        _text = GetComponent<TextMeshProUGUI>();
    }
}

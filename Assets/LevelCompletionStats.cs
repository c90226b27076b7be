/*
 * Fills in the level-complete label with the run time from LevelController's timer. The formatted
 * time is substituted into the label's existing text, which is used as a string.Format pattern. If
 * the TextMeshProUGUI reference is left empty, it is filled from the same GameObject in the editor
 * and on enable.
 */
using System;
using VelraVel.Common.Runtime.Utils;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LevelCompletionStats : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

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
        if (_text == null)
        {
            _text = GetComponent<TextMeshProUGUI>();
        }
    }

    public void UpdateStats()
    {
        LevelController instance = LevelController.Instance;
        if (instance == null)
        {
            return;
        }

        // Minutes is the minute component of the elapsed time. With at least one minute, 75.042 s
        // renders as "1:15.042"; below a minute, 9.5 s renders as "9.500s" with a trailing s.
        TimeSpan timeSpan = instance.Timer.ElapsedTime;
        string timeString = string.Empty;
        if (timeSpan.Minutes > 0)
        {
            timeString = timeSpan.Minutes + ":";
            timeString += timeSpan.Seconds.ToString("00") + ".";
        }
        else
        {
            timeString += timeSpan.Seconds.ToString() + ".";
        }

        timeString += timeSpan.Milliseconds.ToString("000") + (timeSpan.Minutes < 1 ? "s" : string.Empty);

        // The label's current text serves as the format pattern, so the time lands wherever that
        // text holds its {0} placeholder.
        _text.text = string.Format(_text.text, timeString);
    }
}

/*
 * Shows a ring number in a text label. On enable it writes the total ring count from
 * LevelController.Rings, then overwrites it with each value that the OnRingPassedThrough event
 * sends. The listener is removed on disable, and with no LevelController present the label is left
 * unchanged and nothing is subscribed.
 */
using VelraVel.Common.Runtime.Singletons;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class RingCount : MonoBehaviour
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

        LevelController levelController = BaseGameobjectSingleton<LevelController>.Instance;
        if (null == levelController)
        {
            return;
        }

        // Starts from the array length, so a level with 12 rings shows 12 before any ring is
        // passed.
        _text.text = levelController.Rings.Length.ToString();

        levelController.OnRingPassedThrough.AddListener(UpdateRingCount);
    }

    private void OnDisable()
    {
        if (null == BaseGameobjectSingleton<LevelController>.Instance)
        {
            return;
        }

        BaseGameobjectSingleton<LevelController>.Instance.OnRingPassedThrough.RemoveListener(UpdateRingCount);
    }

    private void InitialiseSerializedFields()
    {
        if (null != _text)
        {
            return;
        }

        _text = GetComponent<TextMeshProUGUI>();
    }

    public void UpdateRingCount(int ringCount)
    {
        if (null == _text)
        {
            return;
        }

        _text.text = ringCount.ToString();
    }
}

/*
 * Keeps a label showing the current life count. It writes the count when enabled, then follows
 * LifeManager's static change event until disabled. If the text reference is unset, it is filled
 * from the same GameObject.
 */
using VelraVel.Common.Runtime.Utils;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LifeCount : MonoBehaviour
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
        _text.text = LifeManager.LifeCount.ToString();
        LifeManager.LifeCountChanged += UpdateLifeCount;
    }
    
    private void OnDisable()
    {
        // The event is static, so without this it would keep calling a label that is disabled.
        LifeManager.LifeCountChanged -= UpdateLifeCount;
    }

    private void InitialiseSerializedFields()
    {
        if (_text == null)
        {
            _text = GetComponent<TextMeshProUGUI>();
        }
    }

    public void UpdateLifeCount(int lifeCount)
    {
        if (_text == null) return;
        _text.text = lifeCount.ToString();
    }
}

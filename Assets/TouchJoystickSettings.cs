/*
 * Caches the TouchJoystick on the same GameObject. It fills the hidden serialized field from
 * Reset, OnValidate and OnEnable whenever that field is unset.
 */
using Rewired.ComponentControls;
using UnityEngine;

[RequireComponent(typeof(TouchJoystick))]
public class TouchJoystickSettings : MonoBehaviour
{
    [SerializeField] [HideInInspector]
    private TouchJoystick _touchJoystick;

    private void OnValidate()
    {
        InitialiseSerializedFields();
    }

    private void Reset()
    {
        InitialiseSerializedFields();
    }

    private void OnEnable()
    {
        InitialiseSerializedFields();
    }

    private void InitialiseSerializedFields()
    {
        if (null != _touchJoystick)
        {
            return;
        }

        _touchJoystick = GetComponent<TouchJoystick>();
    }
}

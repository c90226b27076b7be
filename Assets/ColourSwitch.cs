/*
 * Tints the Graphic on this object with one of two serialized colours picked by a boolean, and
 * finds that Graphic itself when the field is left empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class ColourSwitch : MonoBehaviour
{
    [SerializeField]
    private Graphic _graphics;
    [SerializeField]
    private Color _onColour;
    [SerializeField]
    private Color _offColour;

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
   
    /// <summary>
    /// Runs on Reset, OnValidate and OnEnable, so the reference is filled in the editor and again
    /// at runtime, and a hand-assigned Graphic is kept.
    /// </summary>
    private void InitialiseSerializedFields()
    {
        if (_graphics == null)
        {
            _graphics = GetComponent<Graphic>();
        }
    }

    /// <summary>
    /// Change the graphics colour
    /// </summary>
    public void ChangeColour(bool isOn)
    {
        _graphics.color = isOn ? _onColour : _offColour;
    }
}

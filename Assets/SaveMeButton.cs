/*
 * Sends this Button's clicks to LevelController.SaveWithAd while the component is enabled.
 */
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SaveMeButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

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

        _button.onClick.AddListener(SaveMe);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(SaveMe);
    }

    private void InitialiseSerializedFields()
    {
        if (null != _button)
        {
            return;
        }

        _button = GetComponent<Button>();
    }

    /// <summary>
    /// Being static, the same delegate is added in OnEnable and removed in OnDisable. The
    /// LevelController instance is looked up at click time, not when the listener is added.
    /// </summary>
    private static void SaveMe()
    {
        BaseGameobjectSingleton<LevelController>.Instance.SaveWithAd();
    }
}

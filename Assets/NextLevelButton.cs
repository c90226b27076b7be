/*
 * Wires this Button's click to LevelController.LoadNextLevel while the component is enabled and
 * unwires it on disable. With no LevelController instance present, neither step happens.
 */
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NextLevelButton : MonoBehaviour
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

        LevelController levelController = BaseGameobjectSingleton<LevelController>.Instance;
        if (null == levelController)
        {
            return;
        }

        _button.onClick.AddListener(levelController.LoadNextLevel);
    }

    /// <summary>
    /// Removes the same delegate that OnEnable added, so re-enabling never stacks duplicate
    /// LoadNextLevel calls.
    /// </summary>
    private void OnDisable()
    {
        LevelController levelController = BaseGameobjectSingleton<LevelController>.Instance;
        if (null == levelController)
        {
            return;
        }

        _button.onClick.RemoveListener(levelController.LoadNextLevel);
    }

    /// <summary>
    /// Fills _button from this GameObject only when it is unset, so a reference assigned in the
    /// Inspector is kept. Reset, OnValidate and OnEnable all call it, so the field is ready both in
    /// the editor and at runtime.
    /// </summary>
    private void InitialiseSerializedFields()
    {
        if (null != _button)
        {
            return;
        }

        _button = GetComponent<Button>();
    }
}

/*
 * Wires this Button's click to LevelController.Retry while enabled and removes it on disable, so
 * repeated enabling never adds a second listener. If no LevelController instance exists at that
 * moment, the step is skipped.
 */
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RetryButton : MonoBehaviour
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

        _button.onClick.AddListener(levelController.Retry);
    }

    private void OnDisable()
    {
        LevelController levelController = BaseGameobjectSingleton<LevelController>.Instance;
        if (null == levelController)
        {
            return;
        }

        _button.onClick.RemoveListener(levelController.Retry);
    }

    private void InitialiseSerializedFields()
    {
        if (null != _button)
        {
            return;
        }

        _button = GetComponent<Button>();
    }
}

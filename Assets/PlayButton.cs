/*
 * Loads the scene whose build index is the integer value of eScene.Level1 when this Button is
 * clicked, going straight through SceneManager. The listener is added on enable and removed on
 * disable, so it is never stacked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PlayButton : MonoBehaviour
{
    [SerializeField][HideInInspector]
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

        _button.onClick.AddListener(HandleOnClicked);
    }

    private void OnDisable()
    {
        _button.onClick.RemoveListener(HandleOnClicked);
    }

    private void InitialiseSerializedFields()
    {
        if (null != _button)
        {
            return;
        }

        _button = GetComponent<Button>();
    }

    private void HandleOnClicked()
    {
        SceneManager.LoadScene((int)eScene.Level1);
    }
}

/*
 * Binds an on/off pair of Toggles to an int stored in PlayerPrefs and to two Rewired custom
 * controller maps for player 0. On enable it puts both toggles in a group that cannot be switched
 * fully off. It then reads the saved option, defaulting to keyboard and mouse, and turns on the
 * matching map and toggle. Later changes to the on toggle save the new option and swap which map
 * is enabled.
 */
using VelraVel.Common.Runtime.Data;
using VelraVel.Common.Runtime.Utils;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class TwoStatesPlayerPrefsToggle : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup _toggleGroup;
    [SerializeField]
    private Toggle _onStateToggle;
    [SerializeField]
    private Toggle _offStateToggle;
    [SerializeField]
    private string _playerPrefsKey;

    private Player _player;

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

        // Without both toggles, nothing is set up and no listener is added.
        if ((null == _onStateToggle) || (null == _offStateToggle))
        {
            return;
        }

        _toggleGroup.allowSwitchOff = false;

        _toggleGroup.RegisterToggle(_onStateToggle);
        _toggleGroup.RegisterToggle(_offStateToggle);

        _onStateToggle.group = _toggleGroup;
        _offStateToggle.group = _toggleGroup;

        // With an empty key, the saved option is not read, the maps are left as they are and
        // _player stays unassigned.
        if (false == string.IsNullOrEmpty(_playerPrefsKey))
        {
            bool showControllerButtons = ((int) eOption.GamepadAndTouch == PlayerPrefs.GetInt(_playerPrefsKey, (int) eOption.KeyboardAndMouse));
            _player = ReInput.players.GetPlayer(0);

            _player.controllers.maps.GetMap<CustomControllerMap>(0, 0, (int) eOption.KeyboardAndMouse).enabled = !showControllerButtons;
            _player.controllers.maps.GetMap<CustomControllerMap>(0, 0, (int) eOption.GamepadAndTouch).enabled = showControllerButtons;

            _onStateToggle.isOn = showControllerButtons;
            _offStateToggle.isOn = !showControllerButtons;
        }

        // Only the on toggle is listened to. The group keeps one toggle on, so its value alone
        // tells which option is chosen.
        _onStateToggle.onValueChanged.AddListener(HandleOnValueChanged);
    }

    private void OnDisable()
    {
        _onStateToggle.onValueChanged.RemoveListener(HandleOnValueChanged);
    }

    private void InitialiseSerializedFields()
    {
        if (null != _toggleGroup)
        {
            return;
        }

        _toggleGroup = GetComponent<ToggleGroup>();
    }

    private void HandleOnValueChanged(bool isOn)
    {
        // This check also keeps _player from being used when OnEnable skipped assigning it because
        // the key was empty.
        if (string.IsNullOrEmpty(_playerPrefsKey))
        {
            return;
        }

        PlayerPrefs.SetInt(_playerPrefsKey, isOn ? (int) eOption.GamepadAndTouch : (int) eOption.KeyboardAndMouse);

        _player.controllers.maps.GetMap<CustomControllerMap>(0, 0, (int) eOption.KeyboardAndMouse).enabled = !isOn;
        _player.controllers.maps.GetMap<CustomControllerMap>(0, 0, (int) eOption.GamepadAndTouch).enabled = isOn;

        PlayerPrefs.Save();
    }
}

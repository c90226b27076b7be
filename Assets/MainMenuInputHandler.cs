/*
 * Reads two Rewired actions for player 0 on the main menu: releasing action 0 starts the first
 * level, and releasing action 1 opens the options menu.
 */
using VelraVel.Common.Runtime.Singletons;
using VelraVel.Common.Runtime.Utils;
using Rewired;
using UnityEngine;

public class MainMenuInputHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject _optionsMenu;
    private bool _loading;
    private Player _player;

    private void OnEnable()
    {
        _player = ReInput.players.GetPlayer(0);
    }

    private void Update()
    {
        if (_player.GetButtonUp(0))
        {
            HandlePlayButtonUp();
        }

        if (_player.GetButtonUp(1))
        {
            _optionsMenu.SetActive(true);
        }
    }

    private void HandlePlayButtonUp()
    {
        if (_loading)
        {
            return;
        }

        // Set before loading and never cleared here, so later presses of the play action start no
        // second load.
        _loading = true;

        BaseGameobjectSingleton<LevelManager>.Instance.LoadLevel(DefaultResource<SceneCollection>.Instance.LevelScenes[0]);
    }
}

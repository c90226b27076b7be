// Replacement for Rewired's input API: players reading action axes and buttons, and their controller maps.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();

        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

            internal PlayerHelper()
            {
            }

            public Player GetPlayer(int playerId)
            {
                if (!_players.TryGetValue(playerId, out Player player))
                {
                    // Any id gets a new player in this stub, while Rewired knows only the players
                    // set up in its editor.
                    _players[playerId] = player = new Player();
                }

                return player;
            }
        }
    }

    public sealed class Player
    {
        internal readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        internal readonly Dictionary<int, int> _buttonUpFrames = new Dictionary<int, int>();

        internal Player()
        {
        }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public float GetAxis(string actionName)
        {
            return _axes.TryGetValue(actionName, out float value) ? value : 0f;
        }

        // True during the frame the button is let go.
        public bool GetButtonUp(int actionId)
        {
            return _buttonUpFrames.TryGetValue(actionId, out int frame) && frame == Time.frameCount;
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper()
            {
            }

            public MapHelper maps { get; } = new MapHelper();

            // Maps exist from the start, enabled; one per category and layout.
            public sealed class MapHelper
            {
                private readonly Dictionary<(int, int), CustomControllerMap> _maps =
                    new Dictionary<(int, int), CustomControllerMap>();

                internal MapHelper()
                {
                }

                public T GetMap<T>(int controllerId, int categoryId, int layoutId) where T : ControllerMap
                {
                    // controllerId is ignored in this stub; Rewired looks maps up per controller
                    // and gives null where none matches.
                    if (!_maps.TryGetValue((categoryId, layoutId), out CustomControllerMap map))
                    {
                        _maps[(categoryId, layoutId)] = map = new CustomControllerMap();
                    }

                    return map as T;
                }
            }
        }
    }

    public abstract class ControllerMap
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class CustomControllerMap : ControllerMap
    {
    }
}

// Host-facing side of the Rewired replacement: what the host and tests feed in and read back (player 0).
using UnityEngine;

namespace Rewired
{
    public static class InputHost
    {
        private static Player Player => ReInput.players.GetPlayer(0);

        // Held until changed.
        public static void SetAxis(string name, float value)
        {
            Player._axes[name] = value;
        }

        // Pressed now, released on the next frame: GetButtonUp(actionId) is true during that frame only.
        public static void PressButton(int actionId)
        {
            Player._buttonUpFrames[actionId] = Time.frameCount + 1;
        }

        public static bool IsMapEnabled(int categoryId, int layoutId)
        {
            return Player.controllers.maps.GetMap<CustomControllerMap>(0, categoryId, layoutId).enabled;
        }
    }
}

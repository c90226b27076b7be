// Stand-in for Rewired's on-screen touch joystick component (no behaviour).
using UnityEngine;

namespace Rewired.ComponentControls
{
    public class TouchJoystick : MonoBehaviour
    {
    }
}

// Stand-in for Cinemachine's virtual camera component (no behaviour).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }
}

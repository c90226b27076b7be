/*
 * Concrete, Serializable subclasses of the generic UnityEvent, so events carrying trigger zones,
 * collider states or device orientations can be serialized and wired in the inspector.
 */
using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace VelraVel.Common.Runtime.Events
{
    [Serializable]
    public class TriggerEventHandler : UnityEvent<TriggerZone, Collider>
    {
    }

    [Serializable]
    public class TriggerColliderStateEventHandler : UnityEvent<TriggerZone, bool>
    {
    }

    [Serializable]
    public class DeviceOrientationEventHandler : UnityEvent<DeviceOrientation>
    {
    }
}

using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes OnEnable snap the camera into place while editing, so the scene view
/// shows the final framing.
/// </summary>
[ExecuteInEditMode]
public class FollowCamera : MonoBehaviour
{
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private float _distance              = 10.0f;
    [SerializeField]
    private float _height                = 5.0f;
    [SerializeField]
    private float _velocityDamping       = 2.0f;

    private void OnEnable()
    {
        // Early out if we don't have a target
        if (!_target)
        {
            return;
        }

        // Calculate the position behind and above the target
        Vector3 targetObjectPosition = _target.position - (_target.forward * _distance);
        targetObjectPosition.y += _height;

        // Snapping here instead of easing avoids the camera sweeping in from its old position when
        // re-enabled.
        transform.position = targetObjectPosition;
        transform.LookAt(_target);
    }

    private void FixedUpdate()
    {
        // Early out if we don't have a target
        if (!_target)
        {
            return;
        }

        // Calculate the position behind and above the target
        Vector3 targetObjectPosition = _target.position - (_target.forward * _distance);
        targetObjectPosition.y += _height;

        // Lerp by deltaTime times damping eases the camera toward the trailing point; a damping
        // of 2 at a 0.02 second step closes 4% of the gap each step.
        transform.position = Vector3.Lerp(transform.position, targetObjectPosition, Time.deltaTime * _velocityDamping);
        transform.LookAt(_target);
    }
}

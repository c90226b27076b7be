/*
 * Spins a transform continuously with a DOTween tween that starts on enable and is killed on
 * disable, at _rpm turns per minute about _rotationAxis.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RotationTween : MonoBehaviour
{
    [SerializeField] private Transform _transform;
    [SerializeField] private Space _space;
    [SerializeField] private Vector3 _rotationAxis;
    [SerializeField] private float _rpm;

    private Tweener _tween;
    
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
        
        // Each loop adds _rotationAxis times 360 degrees over 60/_rpm seconds, so 30 rpm gives 2 s
        // per turn. Incremental loops with linear ease keep the spin seamless, in local or world
        // space depending on _space.
        _tween = _transform.DOLocalRotate(_rotationAxis * 360, 60f/_rpm, _space == Space.Self ? RotateMode.LocalAxisAdd : RotateMode.WorldAxisAdd)
            .SetLoops(-1, LoopType.Incremental)
            .SetEase(Ease.Linear)
            .SetAutoKill()
            .Play();
    }

    private void OnDisable()
    {
        _tween?.Kill();
    }

    private void InitialiseSerializedFields()
    {
        if (_transform == null)
        {
            _transform = GetComponent<Transform>();
        }
    }
}

/*
 * Exposes a ring's indicator transform and its RingTrigger to other code. Either one is filled
 * from the hierarchy when it is not set in the Inspector.
 */
using UnityEngine;

public class Ring : MonoBehaviour
{
    [SerializeField]
    private Transform _indicator;
    [SerializeField]
    private RingTrigger _ringTrigger;

    public Transform Indicator      => _indicator;
    public RingTrigger RingTrigger  => _ringTrigger;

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
    }

    private void InitialiseSerializedFields()
    {
        if (null == _indicator)
        {
            // Transform.Find matches a direct child named "Indicators". If there is none, the
            // field stays null and the search is repeated on the next call.
            _indicator = transform.Find("Indicators");
        }

        if (null == _ringTrigger)
        {
            _ringTrigger = GetComponentInChildren<RingTrigger>();
        }
    }
}

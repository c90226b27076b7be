/*
 * Makes its BoxCollider a trigger. When a collider enters it, it plays the attached AudioSource
 * and then raises the Inspector-configured OnTriggerEntered event.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider), typeof(AudioSource))]
public class RingTrigger : MonoBehaviour
{
    [SerializeField] [HideInInspector]
    private Transform _parent;
    [SerializeField]
    private BoxCollider _boxCollider;
    [SerializeField]
    private AudioSource _audioSource;

    [SerializeField]
    private UnityEvent _onTriggerEntered;

    public BoxCollider BoxCollider  => _boxCollider;
    public UnityEvent OnTriggerEntered  => _onTriggerEntered;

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

    private void OnTriggerEnter(Collider other)
    {
        _audioSource.Play();
        // The entering collider is not filtered, so any collider that reaches the ring fires both
        // the sound and the event.
        _onTriggerEntered.Invoke();
    }

    private void InitialiseSerializedFields()
    {
        if (null == _parent)
        {
            _parent = transform.parent;
        }

        if (null == _boxCollider)
        {
            _boxCollider = GetComponent<BoxCollider>();
        }

        if (null == _audioSource)
        {
            _audioSource = GetComponent<AudioSource>();
        }

        // Set on every initialisation, so a collider left unticked in the Inspector is turned back
        // into a trigger in the editor and at runtime.
        _boxCollider.isTrigger = true;
    }
}

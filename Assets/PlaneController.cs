/*
 * Flies a rigidbody plane. Each physics step eases height, steer and speed toward planned targets,
 * turns a stored horizontal heading by the steer, and writes the resulting velocity and facing.
 * Planned targets come from player input only while Flying. Status starts as AutoPilot, becomes
 * Flying through AllowInput, becomes Stopping when the level-complete event fires, then Stopped
 * once slow, or Crashed on a collision while Flying, which starts the level-failed sequence.
 * Engine audio swaps between low and high speed clips and pitches down while stopping, and Restart
 * returns to the pose captured in Awake.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using VelraVel.Common.Runtime.Singletons;

[RequireComponent(typeof(Rigidbody), typeof(AudioSource))]
public class PlaneController : MonoBehaviour
{
    /// <summary>
    /// Stopped and Crashed freeze both the physics step and the banking; only Flying reads input
    /// and reacts to collisions.
    /// </summary>
    public enum PlaneStatus
    {
        Flying,
        AutoPilot,
        Stopping,
        Stopped,
        Crashed
    }
        
    [SerializeField] private Transform _transform;
    [SerializeField] private Rigidbody _rigidbody;
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private Propeller[] _propellers;

    /// <summary>
    /// Current speed, eased toward _plannedSpeed, or toward 0 while Stopping.
    /// </summary>
    private float speed = 1;
    public float lowSpeed = 1;
    public float hiSpeed = 5;

    public float heightDamping = 2;
    public float steerDamping = 2;
    public float speedDamping = 2;
    public float planeHorRotation = 2.5f;
    public float planeVerRotation = 10.0f;

    public float horSens = 1;
    public float verSens = 1;

    public AudioClip engineLowSpeedSound;
    public AudioClip engineHighSpeedSound;
    public AudioClip engineFailSound;
    public AudioClip crashSound;

    private PlaneStatus _status;

    /// <summary>
    /// Targets set by ReadInput; height and steer below are the smoothed values that actually drive
    /// the plane.
    /// </summary>
    private float _plannedHeight;
    private float _plannedSteer;
    private float _plannedSpeed;
    private Vector3 _originalLocalPosition;
    private Quaternion _originalLocalRotation;
    /// <summary>
    /// Heading rotated about Y by steer each step; its Y is replaced by height when the velocity is
    /// built.
    /// </summary>
    private Vector3 _currentDirection;

    private Rewired.Player _player;

    private float height;
    private float steer;

    public PlaneStatus Status
    {
        get { return _status; }
    }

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

        _player = ReInput.players.GetPlayer(0);
        // Removed again in OnDisable, so re-enabling does not stack listeners.
        LevelController.Instance.OnLevelComplete.AddListener(Stopping);
    }

    private void OnDisable()
    {
        LevelController levelController = LevelController.Instance;
        if (levelController != null)
        {
            levelController.OnLevelComplete.RemoveListener(Stopping);
        }
    }

    private void Awake()
    {
        if (_transform == null)
        {
            return;
        }

        // Pose restored by Restart.
        _originalLocalPosition = _transform.localPosition;
        _originalLocalRotation = _transform.localRotation;
    }

    private void Start()
    {
        // In AutoPilot, ReadInput ignores input, so the plane flies straight at lowSpeed until
        // AllowInput is called.
        _status = PlaneStatus.AutoPilot;
        _plannedSpeed = lowSpeed;
        _currentDirection = _transform.forward;

        SetupSound();
    }

    private void FixedUpdate()
    {
        if (_status == PlaneStatus.Stopped || _status == PlaneStatus.Crashed)
        {
            return;
        }

        // Squared magnitude below 0.5 means an actual speed below about 0.71.
        if (_status == PlaneStatus.Stopping && _rigidbody.velocity.sqrMagnitude < 0.5f)
        {
            _status = PlaneStatus.Stopped;
            _rigidbody.velocity = Vector3.zero;

            for (int i = 0; i < _propellers.Length; i++)
            {
                _propellers[i].enabled = false;
            }
					
            _audioSource.Stop();
            return;
        }
			
        PlayEngineSound();
        ReadInput();

        // With damping 2 and a 0.02 s fixed step, t is 0.04, so each step closes 4% of the
        // remaining gap.
        height = Mathf.Lerp(height, _plannedHeight, heightDamping * Time.deltaTime);
        steer = Mathf.Lerp(steer, _plannedSteer, steerDamping * Time.deltaTime);

        if (_status == PlaneStatus.Stopping)
        {
            speed = Mathf.Lerp(speed, 0, speedDamping * Time.deltaTime);
        }
        else
        {
            speed = Mathf.Lerp(speed, _plannedSpeed, speedDamping * Time.deltaTime);
        }

        // Steer is applied as degrees per second around the world Y axis.
        _currentDirection = Quaternion.Euler(0, steer * Time.deltaTime, 0) * _currentDirection;

        // Example: heading (0,0,1), height 0.5, speed 5 gives (0,0.5,1), normalised to
        // (0,0.447,0.894), then scaled to about (0,2.24,4.47). Height sets the climb slope and
        // speed stays the magnitude.
        Vector3 target = _currentDirection.normalized;
        target.y = height;
        target = target.normalized * speed;

        _rigidbody.velocity = target;
        _transform.forward = _rigidbody.velocity;
    }

    private void LateUpdate()
    {
        if (_status == PlaneStatus.Stopped || _status == PlaneStatus.Crashed)
        {
            return;
        }

        // Rolls the plane against the turn: steer 10 with planeHorRotation 2.5 gives a Z angle of
        // -25 degrees.
        _transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, -steer * planeHorRotation);
    }

    private void OnCollisionEnter(Collision other)
    {
        // Collisions during AutoPilot or Stopping are ignored.
        if (_status != PlaneStatus.Flying)
        {
            return;
        }

        _status = PlaneStatus.Crashed;
        _audioSource.Stop();
        _rigidbody.isKinematic = true;
        LevelController.Instance.StartLevelFailedSequence();
    }

    /// <summary>
    /// Fills only references that are still null; called from Reset, OnValidate and OnEnable, so
    /// both the editor and runtime get them.
    /// </summary>
    private void InitialiseSerializedFields()
    {
        if (_transform == null)
        {
            _transform = GetComponent<Transform>();
        }

        if (_rigidbody == null)
        {
            _rigidbody = GetComponent<Rigidbody>();
        }

        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
        }

        // An empty array is kept as is; only a null one is looked up.
        if (_propellers == null)
        {
            _propellers = GetComponentsInChildren<Propeller>();
        }
    }

    private void Stopping()
    {
        _status = PlaneStatus.Stopping;
    }

    private void SetupSound()
    {
        _audioSource.loop = true;
        _audioSource.clip = engineLowSpeedSound;
        _audioSource.Play();
    }

    private void ReadInput()
    {
        if (_status != PlaneStatus.Flying)
        {
            return;
        }

        _plannedSteer = 0;
        _plannedHeight = 0;

        // Axis values are scaled by sensitivity, so _plannedSteer ends up in degrees per second.
        _plannedSteer = _player.GetAxis("Horizontal") * horSens;
        _plannedHeight = _player.GetAxis("Vertical") * verSens;
        // Boost reads Space through Unity's Input class, not through Rewired.
        _plannedSpeed = Input.GetKey(KeyCode.Space) ? hiSpeed : lowSpeed;
    }

    private void PlayEngineSound()
    {
        if (_status == PlaneStatus.Stopping)
        {
            // Pitch eases toward 0 with t equal to deltaTime.
            _audioSource.pitch = Mathf.Lerp(_audioSource.pitch, 0, Time.deltaTime);
            return;
        }

        if (_status != PlaneStatus.Flying)
        {
            return;
        }

        // Uses the planned speed, so the clip switches as soon as Space changes, before the actual
        // speed catches up.
        if (System.Math.Abs(_plannedSpeed - lowSpeed) < 0.1f)
        {
            // The early return keeps the clip from restarting every step.
            if (_audioSource.clip == engineLowSpeedSound)
            {
                return;
            }
            
            _audioSource.clip = engineLowSpeedSound;
            _audioSource.Play();
        }
        else
        {
            if (_audioSource.clip == engineHighSpeedSound)
            {
                return;
            }
            
            _audioSource.clip = engineHighSpeedSound;
            _audioSource.Play();
        }
    }

    /// <summary>
    /// Enables input, speed-based sound switching and crash detection.
    /// </summary>
    public void AllowInput()
    {
	    _status = PlaneStatus.Flying;
    }
    
    /// <summary>
    /// Resets pose, heading and the smoothed steer and height; speed and _plannedSpeed keep their
    /// current values.
    /// </summary>
    public void Restart()
    {
        if (_transform != null)
        {
            _transform.localPosition = _originalLocalPosition;
            _transform.localRotation = _originalLocalRotation;
            steer = _plannedSteer = 0;
            height = _plannedHeight = 0;
            _currentDirection = _transform.forward;
        }

        _status = PlaneStatus.AutoPilot;
        _audioSource.Play();

        if (_rigidbody != null)
        {
            _rigidbody.isKinematic = false;
        }
    }
}

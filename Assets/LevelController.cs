/*
 * Runs a single level: it owns the ordered ring course, the run timer, the lives-based fail flow
 * and the ad-driven continue paths. Only the next ring in order is armed at a time. Each pass arms
 * the following ring and reports how many remain, and passing the last ring while the plane is
 * flying pauses the timer and raises OnLevelComplete. On failure, the player either sees the
 * level-failed screen or, on the last life, is offered a rewarded-ad save or sent back to the main
 * menu. Both continue paths restart the plane, restore the follow camera's cached pose and re-arm
 * the rings from the first.
 */
using System;
using Cinemachine;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Singletons;
using UnityEngine;
using UnityEngine.Events;

[Singleton(SingletonAttribute.Type.ExistsInScene, DestroyOnLoad = true)]
public class LevelController : BaseGameobjectSingleton<LevelController>
{
    [Serializable]
    public class OnRingPassedThroughEvent : UnityEvent<int>
    {
    }

    [SerializeField] private IntroSequence _introSequence;
    [SerializeField] private LevelFailedSequence _levelFailedSequence;
    [SerializeField] private PlaneController _planeController;

    [SerializeField] private CinemachineVirtualCamera _virtualFollowCamera;

    [SerializeField] private GameObject _saveMePopup;

    [SerializeField] private Ring[] _rings;
    [SerializeField] private UnityEvent _onLevelComplete;
    [SerializeField] private OnRingPassedThroughEvent _onRingPassedThrough;

    /// <summary>
    /// -1 until the first ring is passed, then the array index of the last ring passed.
    /// </summary>
    public int LastRingPassedThroughIndex { get; private set; }
    /// <summary>
    /// Created by CompleteIntroSequence, so it is null until the intro has completed once; every
    /// method here that calls Timer relies on that order.
    /// </summary>
    public Timer Timer { get; private set; }

    public Ring[] Rings => _rings;

    public UnityEvent OnLevelComplete => _onLevelComplete;
    public OnRingPassedThroughEvent OnRingPassedThrough => _onRingPassedThrough;

    private Vector3 _virtualFollowCameraLocalPosition;
    private Quaternion _virtualFollowCameraLocalRotation;

    /// <summary>
    /// Starts with only ring 0 armed. An empty ring array returns early, before the follow camera's
    /// local pose is cached for later resets.
    /// </summary>
    protected override void Initialise()
    {
        LastRingPassedThroughIndex = -1;

        if (_rings.Length <= 0)
        {
            return;
        }

        ToggleRing(_rings[0], true);

        Transform virtualFollowCameraTransform = _virtualFollowCamera.transform;
        _virtualFollowCameraLocalPosition = virtualFollowCameraTransform.localPosition;
        _virtualFollowCameraLocalRotation = virtualFollowCameraTransform.localRotation;
    }

    /// <summary>
    /// Listener on the armed ring's trigger. With 5 rings, the first pass moves the index from -1
    /// to 0, disarms ring 0, arms ring 1 and reports 4 left; the pass through ring 4 completes the
    /// level and reports 0.
    /// </summary>
    private void HandleOnTriggerEntered()
    {
        LastRingPassedThroughIndex++;
        ToggleRing(_rings[LastRingPassedThroughIndex], false);

        if (LastRingPassedThroughIndex + 1 < _rings.Length)
        {
            ToggleRing(_rings[LastRingPassedThroughIndex + 1], true);
        }
        else
        {
            // With a plane controller present, the last ring completes the level only while the
            // plane is flying; otherwise the method returns here, and neither the completion event
            // nor the ring-passed event is raised.
            if (_planeController != null && _planeController.Status != PlaneController.PlaneStatus.Flying) return;
            Timer.Pause();
            _onLevelComplete.Invoke();
        }

        _onRingPassedThrough.Invoke(_rings.Length - 1 - LastRingPassedThroughIndex);
    }

    private void ActivateRing(Ring ring)
    {
        ring.RingTrigger.BoxCollider.enabled = true;
        ring.Indicator.gameObject.SetActive(true);
        // Only armed rings carry this listener, so triggers on rings further along the course
        // don't advance the index.
        ring.RingTrigger.OnTriggerEntered.AddListener(HandleOnTriggerEntered);
    }

    private void DeactivateRing(Ring ring)
    {
        // Removing the listener means a disarmed ring no longer advances the index even if its
        // trigger fires again.
        ring.RingTrigger.OnTriggerEntered.RemoveListener(HandleOnTriggerEntered);
        ring.Indicator.gameObject.SetActive(false);
        ring.RingTrigger.BoxCollider.enabled = false;
    }

    private void ToggleRing(Ring ring, bool state)
    {
        if (state) ActivateRing(ring);
        else DeactivateRing(ring);
    }

    /// <summary>
    /// Disarms every ring, re-arms ring 0 and reports the full ring count as remaining, for example
    /// 5 for a 5-ring course.
    /// </summary>
    private void ResetRings()
    {
        if (_rings.Length <= 0) return;
        LastRingPassedThroughIndex = -1;

        for (int i = 0; i < _rings.Length; i++)
        {
            ToggleRing(_rings[i], false);
        }

        ToggleRing(_rings[0], true);

        _onRingPassedThrough.Invoke(_rings.Length);
    }

    private void ResetVirtualFollowCamera()
    {
        if (_virtualFollowCamera == null) return;

        Transform virtualFollowCameraTransform = _virtualFollowCamera.transform;
        virtualFollowCameraTransform.localPosition = _virtualFollowCameraLocalPosition;
        virtualFollowCameraTransform.localRotation = _virtualFollowCameraLocalRotation;

        _virtualFollowCamera.enabled = true;
    }

    /// <summary>
    /// Continue path after the retry interstitial: it costs one life and resets the timer, then
    /// restores the level state.
    /// </summary>
    private void ContinueAfterAd()
    {
        LifeManager.LifeCount--;

        Timer.Reset(true);

        // The follow camera is switched off before the plane restarts, and
        // ResetVirtualFollowCamera re-enables it after restoring its cached local pose.
        if (_virtualFollowCamera != null)
        {
            _virtualFollowCamera.enabled = false;
        }

        if (_planeController != null)
        {
            _planeController.Restart();
        }

        ResetVirtualFollowCamera();

        ResetRings();

        if (_levelFailedSequence != null)
        {
            // Reverses the level-failed fade that StartLevelFailedSequence played forward on the
            // path that leads to Retry.
            _levelFailedSequence.PlaySequenceBackwards();
        }

        if (_introSequence != null)
        {
            _introSequence.Restart();
        }
    }

    /// <summary>
    /// Callback for the rewarded save offered on the last life; an ad that didn't complete ends the
    /// run by loading the main menu.
    /// </summary>
    private void ContinueAfterRewardedAd(bool complete)
    {
        if (!complete)
        {
            LevelManager.Instance.LoadMainMenu();
            return;
        }

        // A completed ad sets the lives to 2 rather than adding to them. The level-failed screen
        // isn't reversed here because the last-life branch of StartLevelFailedSequence never plays
        // it.
        LifeManager.LifeCount = 2;

        if (_virtualFollowCamera != null)
        {
            _virtualFollowCamera.enabled = false;
        }

        if (_planeController != null)
        {
            _planeController.Restart();
        }

        ResetVirtualFollowCamera();

        ResetRings();

        if (_introSequence != null)
        {
            _introSequence.Restart();
        }
    }

    #region Button Methods

    public void LoadingCanvasFadeInComplete()
    {
    }

    /// <summary>
    /// The intro starts only once the loading screen has finished fading out.
    /// </summary>
    public void LoadingCanvasFadeOutComplete()
    {
        StartIntroSequence();
    }

    public void StartIntroSequence()
    {
        if (_introSequence == null) return;
        _introSequence.PlaySequenceForward();
    }

    /// <summary>
    /// Runs when the intro finishes: it creates the timer on the first run and resets it on later
    /// runs, then hands input to the plane.
    /// </summary>
    public void CompleteIntroSequence()
    {
        if (Timer == null)
        {
            Timer = new Timer(false);
        }
        else
        {
            Timer.Reset(false);
        }

        if (_planeController != null)
        {
            _planeController.AllowInput();
        }
    }

    public void StartLevelFailedSequence()
    {
        // On the last life (a count of 1 or fewer), the life is spent here and the level-failed
        // screen is skipped. For example, a count of 1 becomes 0, then the save-me popup appears
        // only if a rewarded interstitial is ready; otherwise the game returns to the main menu.
        if (LifeManager.LifeCount <= 1)
        {
            Timer.Reset(true);
            LifeManager.LifeCount--;

            if (_saveMePopup != null && AdvertManager.Instance.IsRewardedInterstitialReady())
            {
                _saveMePopup.SetActive(true);
            }

            else
            {
                LevelManager.Instance.LoadMainMenu();
            }

            return;
        }

        if (_levelFailedSequence == null) return;
        _levelFailedSequence.PlaySequenceForward();
    }

    public void Retry()
    {
        // Level state is restored only in ContinueAfterAd, the callback handed to the
        // interstitial.
        AdvertManager.Instance.ShowInterstitial(false, ContinueAfterAd);
    }

    public void SaveWithAd()
    {
        _saveMePopup.SetActive(false);
        AdvertManager.Instance.ShowRewardedInterstitial(ContinueAfterRewardedAd);
    }

    public void LoadNextLevel()
    {
        // The interstitial is shown with no callback, and the next level load starts right away.
        AdvertManager.Instance.ShowInterstitial(false, null);
        LevelManager.Instance.LoadNextLevel();
    }

    #endregion
}

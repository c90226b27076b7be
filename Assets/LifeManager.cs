/*
 * Holds the life count on a settings resource and exposes it through static members, so any code
 * can read or change it. Every change made through LifeCount or ResetLifeCount raises
 * LifeCountChanged with the new value.
 */
using System;
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

[DefaultResourceAttribute("Assets/Resources/Settings", false)]
public class LifeManager : DefaultResource<LifeManager>
{
    [SerializeField] private int _initialLifeCount;

    private int _lifeCount;

    public static event Action<int> LifeCountChanged;

    public static int LifeCount
    {
        get => Instance._lifeCount;
        // The value is stored as given; callers choose it, for example LevelController sets 2
        // after a completed rewarded ad.
        set
        {
            Instance._lifeCount = value;
            LifeCountChanged?.Invoke(Instance._lifeCount);
        }
    }

    protected LifeManager()
    {
        _lifeCount = _initialLifeCount;
    }

    /// <summary>
    /// In the editor, any inspector change resets the running count to the initial value.
    /// </summary>
    private void OnValidate()
    {
        _lifeCount = _initialLifeCount;
    }

    public static void ResetLifeCount()
    {
        // Like the setter, the reset raises the change event, so labels show the new count.
        Instance._lifeCount = Instance._initialLifeCount;
        LifeCountChanged?.Invoke(Instance._lifeCount);
    }
}

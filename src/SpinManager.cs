/*
 * Runs the spin feature with a cooldown timer. Spinning starts a "Spin" time entry for the
 * configured interval. The spin is ready once the player's level unlocks it and no active entry
 * remains. ISpinSubscriber subscribers receive false after a spin, true when the timer finishes,
 * and the recomputed readiness when the entry is deleted. The interval is read from configuration
 * at initialization and can be overridden at runtime.
 */
using System;
using System.Collections;
using UnityEngine;
using Zenject;

public class SpinManager : com.calnero.managers.ZenjectBaseManager<SpinManager>, ITimeRegister
{
    [Inject] private TimeManager _timeManager;
    [Inject] private MockScoreManager _levelManager;
    [Inject] private GameConfigurationManager _configurationManager;
    [Inject] private LogManager _logManager;
    

    private int _timeInterval;

    public SpinPackageCollection SpinPackageCollection;

    private const string CollectionPath = "SpinPackages";
    private const string TimeKey = "Spin";

    protected override bool CanInitialize()
    {
        // Initialization reads configuration and player level and rebinds timers, so it waits for
        // all three managers.
        return base.CanInitialize() && _configurationManager.IsReady() && _levelManager.IsReady() && _timeManager.IsReady();
    }

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<SpinPackageCollection>(CollectionPath, collection =>
        {
            SpinPackageCollection = collection;
        });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        // 43200 is the fallback when the configuration has no Spin.TimeInterval.
        _timeInterval = _configurationManager.GetIntConfiguration("Spin.TimeInterval", 43200);

        // Timers are rebound only once the feature is unlocked; below the unlock level they stay
        // unbound.
        if (IsSpinUnlocked())
        {
            _timeManager.reboundAllUnboundedTimeEntries(gameObject);
        }

        SetManagerReady();

        yield break;
    }

    public void OnSpin()
    {
        _timeManager.startTimeEntry(gameObject, TimeKey, GetTimeInterval(), false);
        
        if (SpinStateChange != null)
        {
            SpinStateChange(false);
        }
    }

    public bool IsSpinUnlocked()
    {
        // Unlock level defaults to 5; with that default, level 5 is unlocked and level 4 is not.
        return _levelManager.GetLevel() >= _configurationManager.GetIntConfiguration("UnlockLevel.Spin", 5);
    }
    
    public bool IsSpinReady()
    {
        // A locked player is never ready, even with no cooldown entry.
        return IsSpinUnlocked() && !_timeManager.activeEntryLogExists(gameObject, TimeKey);
    }

    public double GetRemainingTime()
    {
        var timeEntry = _timeManager.getActiveEntry(gameObject, TimeKey);
        // Returns 0 when no entry exists, so a ready spin reports zero remaining.
        return timeEntry != null
            ? timeEntry.GetSecondsToFinish()
            : 0;
    }

    /// <summary>
    /// Only replaces an existing cooldown. The delete step fires SpinStateChange with the readiness
    /// at that moment, and restarting the entry fires nothing.
    /// </summary>
    public void SetRemainingTime(float timeInSeconds)
    {
        var timeEntry = _timeManager.getActiveEntry(gameObject, TimeKey);
        if (timeEntry != null)
        {
            DeleteTimeEntry();
            _timeManager.startTimeEntry(gameObject, TimeKey, timeInSeconds, false);
        }
        else
        {
            Debug.LogWarning("Spin does not have a time entry.");
        }
    }

    public void DeleteTimeEntry()
    {
        _timeManager.deleteTimeEntry(gameObject, TimeKey);

        if (SpinStateChange != null)
        {
            SpinStateChange(IsSpinReady());
        }
    }

    /// <summary>
    /// Affects only spins started afterwards and is not written back to configuration.
    /// </summary>
    public void SetTimeInterval(int interval)
    {
        _timeInterval = interval;
    }

    public int GetTimeInterval()
    {
        return _timeInterval;
    }

    private event Action<bool> SpinStateChange;
    
    public void AddDelegate(ISubscriber subscriber)
    {
        // Subscribers that are not ISpinSubscriber are ignored without notice.
        var spinSubscriber = subscriber as ISpinSubscriber;
        if (spinSubscriber != null)
        {
            SpinStateChange += spinSubscriber.OnSpinStateChange;
        }
    }
    
    public void RemoveDelegate(ISubscriber subscriber)
    {
        var spinSubscriber = subscriber as ISpinSubscriber;
        if (spinSubscriber != null)
        {
            SpinStateChange -= spinSubscriber.OnSpinStateChange;
        }
    }
    
    /// <summary>
    /// Logs the finish and reports ready without checking the unlock level.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        _logManager.logAction(200002, 0);
        
        if (SpinStateChange != null)
        {
            SpinStateChange(true);
        }
    }
}

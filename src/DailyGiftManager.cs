using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;
using Zenject;
using FluxCore;
using com.calnero.managers.exchangeManager;

/// <summary>
/// Provides functionality to handle DailyGift.
/// </summary>
public class DailyGiftManager : ZenjectBaseManager<DailyGiftManager>, ITimeRegister
{
    [Inject] private TimeManager _timeManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private GameConfigurationManager _configurationManager;
    [Inject] private LogManager _logManager;
    [Inject] private RewardPackManager _rewardPackManager;
    [Inject] private ExchangeManager _exchangeManager;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private SignalBus _signalBus;

    private int _timeInterval;
    private const string TimeKey = "DailyGift";

    protected override bool CanInitialize()
    {
        return base.CanInitialize() &&
               _configurationManager.IsReady() &&
               _mockScoreManager.IsReady() &&
               _match3ResultTracker.IsReady() &&
               _timeManager.IsReady();
    }

    /// <summary>
    /// The interval is read from configuration after assets load. It defaults to 43200 seconds,
    /// which is 12 hours.
    /// </summary>
    protected override IEnumerator InitializeManager()
    {
        yield return WaitForAssets();
        _timeInterval = _configurationManager.GetIntConfiguration("DailyGift.TimeInterval", 43200);
        // Unbound time entries are rebound only when the gift is unlocked. Otherwise, the timer
        // stays inert.
        if (IsDailyGiftUnlocked())
        {
            //double check for time entry
            _timeManager.reboundAllUnboundedTimeEntries(gameObject);
        }
        SetManagerReady();
    }

    #region DailyGift Methods

    /// <summary>
    /// Called when claim performed and returns the claimed reward pack
    /// and rebinds DailyGift
    /// </summary>
    /// <returns> The claimed reward pack </returns>
    public RewardPack OnClaim()
    {
        // Prepare reward pack
        RewardPack claimedRewardPack;
        // Easy mode uses its own comma-separated pack list. An empty config gives a single empty
        // entry to Pick.
        if (_match3ResultTracker.IsEasyModeAvailable())
        {
            claimedRewardPack = _rewardPackManager.Pick(_configurationManager.GetStringConfiguration("DailyGift.EasyModeRewardPacks", string.Empty).Split(','));
        }
        else
        {
            claimedRewardPack = _rewardPackManager.Pick(_configurationManager.GetStringConfiguration("DailyGift.RewardPacks", string.Empty).Split(','));
        }

        // Log claiming daily gift
        if (claimedRewardPack != null)
        {
            // The claim is logged only when a pack was picked, but the timer restarts regardless.
            _logManager.logAction(200009, claimedRewardPack.Id);
        }

        // Rebind DailyGift
        _timeManager.startTimeEntry(gameObject, TimeKey, GetTimeInterval(), false);

        // Return claimed reward pack
        _signalBus.Fire(new DailyGiftClaimedSignal());
        return claimedRewardPack;
    }

    /// <summary>
    /// Indicates whether DailyGift is unlocked
    /// </summary>
    /// <returns> True if DailyGift is unlocked, otherwise false </returns>
    public bool IsDailyGiftUnlocked()
    {
        // Unlocks at level 5 by default.
        return _mockScoreManager.GetLevel() >= _configurationManager.GetIntConfiguration("UnlockLevel.DailyGift", 5);
    }

    /// <summary>
    /// Indicates whether DailyGift is ready
    /// </summary>
    /// <returns> True if DailyGift is ready, otherwise false </returns>
    public bool IsDailyGiftReady()
    {
        // The gift is ready when no timer entry is active. Claiming starts one, and deleting or
        // finishing it makes the gift ready again.
        return IsDailyGiftUnlocked() && !_timeManager.activeEntryLogExists(gameObject, TimeKey);
    }

    /// <summary>
    /// Gets the active time entry's seconds to finish and returns if it is active,
    /// otherwise returns <code>0</code>.
    /// </summary>
    /// <returns> Remaining time of DailyGift if active, otherwise <code>0</code> </returns>

    public double GetRemainingTime()
    {
        var activeEntry = _timeManager.getActiveEntry(gameObject, TimeKey);
        // Returns 0 when no timer is running, which is also the ready state.
        return activeEntry != null ? activeEntry.GetSecondsToFinish() : 0;
    }

    /// <summary>
    /// Sets the remaining time of dailyGift.
    /// </summary>
    /// <param name="timeInSeconds"> Time of dailyGift in seconds </param>

    public void SetRemainingTime(float timeInSeconds)
    {
        var activeEntry = _timeManager.getActiveEntry(gameObject, TimeKey);
        if (activeEntry != null)
        {
            // The timer is replaced rather than edited. The delete fires a ready signal just
            // before the new entry starts.
            DeleteTimeEntry();
            _timeManager.startTimeEntry(gameObject, TimeKey, timeInSeconds, false);
        }
        else
        {
            Debug.LogWarning("DailyGift does not have a time entry.");
        }
    }

    /// <summary>
    /// Removes configured time entry.
    /// </summary>
    public void DeleteTimeEntry()
    {
        _timeManager.deleteTimeEntry(gameObject, TimeKey);
        _signalBus.Fire(new DailyGiftReadySignal());
    }

    /// <summary>
    /// Sets the time interval of DailyGift.
    /// </summary>
    /// <param name="interval"> Time interval of DailyGift </param>
    public void SetTimeInterval(int interval)
    {
        // Changing the interval affects only the next claim, not a running timer.
        _timeInterval = interval;
    }

    public int GetTimeInterval()
    {
        return _timeInterval;
    }

    #endregion DailyGift Methods

    #region ITimeRegister Methods

    /// <summary> Notifies the DailyGiftManager that it is time to attend. </summary>
    /// <param name="subscribeKey"> unused key param </param>
    public void onTimeFinish( string subscribeKey, int callTimes = 1 )
    {
        // Fired when the timer finishes, whatever the key or call count.
        _logManager.logAction(200008, 0);
        _signalBus.Fire(new DailyGiftReadySignal());
    }

    #endregion ITimeRegister Methods
}

public class DailyGiftClaimedSignal
{

}

public class DailyGiftReadySignal
{

}

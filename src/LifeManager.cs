/*
 * Keeps the player's lives in the inventory's SCORE/LIFE entry and refills one every LifeAddPeriod
 * seconds up to MaxLife, tracked by a TimeManager entry under TimerKey. On init it resumes a
 * logged timer and credits the periods that have passed, or starts a timer if lives are below the
 * cap. Spending starts the timer if none is active, and gaining to the cap deletes it. Active
 * unlimited lives skip deduction entirely. OnLifeUpdate fires after init, on any LIFE inventory
 * change and on each unlimited-mode signal.
 */
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Timestamp = FluxCore.Adaptors.Timestamp;

public class LifeManager : ZenjectBaseManager<LifeManager>, ITimeRegister
{
    [Inject] private LogManager _logManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private UnlimitedTypeManager _unlimitedTypeManager;
    [Inject] private SignalBus _signalBus;

    public event Action OnLifeUpdate;

    protected override bool IsUseAssetLoader
    {
        get
        {
            return false;
        }
    }

    private const string TimerKey = "LifeUpdateTime";
    public const int LifeAddPeriod = 1200;
    public const int MaxLife = 5;

    /// <summary>
    /// Server time at which the current refill period began; it moves forward by whole periods as
    /// lives are credited and drives the countdown.
    /// </summary>
    private DateTime _lastKnownTimerStart;

    protected override bool CanInitialize()
    {
        // Init reads both the timer and the inventory, so it waits for both managers.
        return base.CanInitialize() && _timeManager.IsReady() && _inventoryManager.IsReady();
    }

    protected override System.Collections.IEnumerator InitializeManager()
    {
        _signalBus.Subscribe<UnlimitedTypeActivatedSignal>(OnUnlimitedTypeActivated);
        _signalBus.Subscribe<UnlimitedTypeFinishedSignal>(OnUnlimitedTypeFinished);
        _signalBus.Subscribe<UnlimitedTypeExtendedSignal>(OnUnlimitedTypeExtended);

        _inventoryManager.OnInventoryProcess += OnInventoryProcess;

        // An existing timer log is resumed from its recorded start time.
        if (_timeManager.activeEntryLogExists(gameObject, TimerKey))
        {
            _lastKnownTimerStart = _timeManager.getActiveEntryLog(gameObject, TimerKey).beginDate;
            SetTimerFromKnownStartTime();
        }
        else if (_inventoryManager.GetValue(ExchangeType.SCORE, ScoreType.LIFE) < MaxLife)
        {
            _lastKnownTimerStart = Timestamp.GetServerDateTime();
            _timeManager.startTimeEntry(gameObject, TimerKey, LifeAddPeriod);
        }

        SetManagerReady();

        if(OnLifeUpdate != null)
        {
            OnLifeUpdate();
        }

        yield break;
    }

    private void OnInventoryProcess(com.calnero.managers.exchangeManager.ExchangeData exchange)
    {
        if (exchange.Type == ExchangeType.SCORE && exchange.SubType == (int)ScoreType.LIFE)
        {
            if (OnLifeUpdate != null)
            {
                OnLifeUpdate();
            }
        }
    }

    private void SetTimerFromKnownStartTime(bool withDelete = true)
    {
        // Counts whole periods since the start; 2700 seconds gives 2 lives, and the leftover 300
        // carries forward.
        var elapsed = (int)((Timestamp.GetServerDateTime() - _lastKnownTimerStart).TotalSeconds / LifeAddPeriod);
        _logManager.logAction(200000);
        _inventoryManager.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.LIFE, elapsed), 200000);
        if (GetLife() < MaxLife)
        {
            // Advances the start only by the credited periods, so the partial period keeps
            // counting: start+2400 in the example, with the next refill due at start+3600.
            _lastKnownTimerStart = _lastKnownTimerStart.AddSeconds(elapsed * LifeAddPeriod);
            _timeManager.updateAndReboundTimeEntry(gameObject, TimerKey, _lastKnownTimerStart.AddSeconds(LifeAddPeriod), _lastKnownTimerStart);
        }
        else if (withDelete)
        {
            // withDelete is false when called from onTimeFinish, so in that path a full count
            // leaves the log in place.
            _timeManager.deleteTimeEntryLog(gameObject, TimerKey);
        }
    }

    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        if (subscribeKey == TimerKey)
        {
            // The recount is deferred one frame through CallAfterNFrame.
            this.CallAfterNFrame(1, () =>
            {
                SetTimerFromKnownStartTime(false);
            });
        }
    }

    public int SpendLife(int amount, int reasonId, int reasonItemId = 0)
    {
        // With unlimited lives active, nothing is deducted and the current count is returned.
        if (!_unlimitedTypeManager.IsActive(UnlimitedType.LIVES))
        {
            var currentLife = _inventoryManager.GetValue(ExchangeType.SCORE, ScoreType.LIFE);
            if (currentLife >= amount)
            {
                // Starts the refill clock only when no timer entry is active; a running timer
                // keeps its start.
                if (!_timeManager.activeEntryExists(gameObject, TimerKey))
                {
                    _lastKnownTimerStart = Timestamp.GetServerDateTime();
                    _timeManager.startTimeEntry(gameObject, TimerKey, LifeAddPeriod);
                }
                _inventoryManager.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.LIFE, -1 * amount), reasonId, reasonItemId);
            }
            else
            {
                // Too few lives returns -1 and leaves inventory and timer unchanged.
                return -1;
            }
        }
        return _inventoryManager.GetValue(ExchangeType.SCORE, ScoreType.LIFE);
    }

    public int GetLife()
    {
        return _inventoryManager.GetValue(ExchangeType.SCORE, ScoreType.LIFE);
    }

    public int GainLife(int amount, int reasonId, int reasonItemId = 0, Dictionary<string, object> extra = null)
    {
        // An amount that reaches or exceeds the room left is capped to it, and the timer is
        // deleted since lives are then full; with 3 lives, gaining 4 adds 2.
        if (amount >= GetMaxGainAmount())
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.LIFE, GetMaxGainAmount()), reasonId, reasonItemId);
            if (_timeManager.activeEntryExists(gameObject, TimerKey))
            {
                _timeManager.deleteTimeEntry(gameObject, TimerKey);
            }
        }
        else
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.SCORE, (int)ScoreType.LIFE, amount), reasonId, reasonItemId);
        }
        return _inventoryManager.GetValue(ExchangeType.SCORE, ScoreType.LIFE);
    }

    public bool HasLife()
    {
        return _unlimitedTypeManager.IsActive(UnlimitedType.LIVES) || GetLife() > 0;
    }

    public int GetMaxGainAmount()
    {
        return MaxLife - _inventoryManager.GetValue(ExchangeType.SCORE, ScoreType.LIFE);
    }

    public int GetNextUpdateRemainingTime()
    {
        var remainingTime = 0;
        // At full lives no refill is pending and 0 is returned.
        if (GetMaxGainAmount() > 0)
        {
            // Seconds left in the current period: 2700 elapsed gives 2700 % 1200 = 300, and 1200 -
            // 300 = 900.
            remainingTime = (int)(LifeAddPeriod - ((Timestamp.GetServerDateTime() - _lastKnownTimerStart).TotalSeconds) % LifeAddPeriod);
        }
        if (remainingTime < 0)
            remainingTime = 0;
        return remainingTime;
    }

    private void OnUnlimitedTypeActivated(UnlimitedTypeActivatedSignal signal)
    {
        if (OnLifeUpdate != null)
        {
            OnLifeUpdate();
        }
    }

    private void OnUnlimitedTypeFinished(UnlimitedTypeFinishedSignal signal)
    {
        // When unlimited mode ends, lives are topped up to MaxLife through the capped GainLife
        // branch, which also deletes the timer.
        GainLife(GetMaxGainAmount(), 0);
        if (OnLifeUpdate != null)
        {
            OnLifeUpdate();
        }
    }

    private void OnUnlimitedTypeExtended(UnlimitedTypeExtendedSignal signal)
    {
        if (OnLifeUpdate != null)
        {
            OnLifeUpdate();
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        _signalBus.Unsubscribe<UnlimitedTypeActivatedSignal>(OnUnlimitedTypeActivated);
        _signalBus.Unsubscribe<UnlimitedTypeFinishedSignal>(OnUnlimitedTypeFinished);
        _signalBus.Unsubscribe<UnlimitedTypeExtendedSignal>(OnUnlimitedTypeExtended);
    }
}

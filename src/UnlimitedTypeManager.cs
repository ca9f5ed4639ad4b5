/*
 * Runs timed unlimited modes, one per UnlimitedType, as TimeManager entries keyed Unlimited-<enum
 * name>. Initialization waits for TimeManager, hands still-active entries back through
 * reboundTimeEntry, then marks the manager ready. Activation starts or extends an entry and fires
 * a signal; onTimeFinish decodes a finished key and ends the matching mode.
 */
using System;
using com.calnero.managers;
using FluxCore.Adaptors;
using Match3;
using UnityEngine;
using Zenject;

public class UnlimitedTypeManager : ZenjectBaseManager<UnlimitedTypeManager>, ITimeRegister
{
    [Inject] private LogManager _logManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private SignalBus _signalBus;

    private const string TimerKeyPrefix = "Unlimited";

    private const char Seperator = '-';

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _timeManager.IsReady();
    }

    protected override System.Collections.IEnumerator InitializeManager()
    {
        var types = (UnlimitedType[])Enum.GetValues(typeof(UnlimitedType));
        foreach (var subType in types)
        {
            if (_timeManager.activeEntryLogExists(gameObject, GetTimerKey(subType)))
            {
                _timeManager.reboundTimeEntry(gameObject, GetTimerKey(subType));
            }
        }
        SetManagerReady();
        yield break;
    }

    public bool IsActive(UnlimitedType subType)
    {
        return _timeManager.activeEntryLogExists(gameObject, GetTimerKey(subType));
    }

    public bool Activate(UnlimitedType subType, int duration, int reasonId, int reasonItemId = 0)
    {
        var oldRemainingSeconds = 0;
        var key = GetTimerKey(subType);
        if (!IsActive(subType))
        {
            _timeManager.startTimeEntry(gameObject, key, duration);
            _signalBus.Fire(new UnlimitedTypeActivatedSignal(subType));
        }
        else
        {
            // Extending keeps the time left: with 300 seconds remaining, adding 600 restarts the
            // entry at 900 and logs 600 as the change and 900 as the total.
            oldRemainingSeconds = GetRemainingTime(subType);
            _timeManager.deleteTimeEntryLog(gameObject, key);
            _timeManager.startTimeEntry(gameObject, key, oldRemainingSeconds + duration);
            _signalBus.Fire(new UnlimitedTypeExtendedSignal(subType));
        }

        // A fresh activation logs duration as both change and total.
        _logManager.logDiff(reasonId, GetDiffType(subType), duration, oldRemainingSeconds + duration,
            _mockScoreManager.GetLevel(), reasonItemId);
        return true;
    }

    private int GetDiffType(UnlimitedType subType)
    {
        switch (subType)
        {
            case UnlimitedType.Energy: return (int)DiffType.EnergyUnlimited;
            case UnlimitedType.Booster: return (int)DiffType.BoosterUnlimited;
            case UnlimitedType.Hammer: return (int)DiffType.HammerUnlimited;
            case UnlimitedType.MergeHammer: return (int)DiffType.MergeHammerUnlimited;
            // Types without a mapping log a diff type of 0.
            default: return 0;
        }
    }

    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        // Keys from other owners fail the prefix check and are ignored; a matching key is parsed
        // back to the enum, which throws for an unknown name.
        var keyArguments = subscribeKey.Split(Seperator);
        if (keyArguments[0].Equals(TimerKeyPrefix))
        {
            var subType = (UnlimitedType)Enum.Parse(typeof(UnlimitedType), keyArguments[1]);
            End(subType);
        }
    }

    public bool End(UnlimitedType subType)
    {
        if (_timeManager.activeEntryLogExists(gameObject, GetTimerKey(subType)))
        {
            _timeManager.deleteTimeEntryLog(gameObject, GetTimerKey(subType));
        }
        // The finished signal fires even when no entry existed.
        _signalBus.Fire(new UnlimitedTypeFinishedSignal(subType));
        return true;
    }

    public int GetRemainingTime(UnlimitedType subType)
    {
        if (IsActive(subType))
        {
            var activeLog = _timeManager.getActiveEntryLog(gameObject, GetTimerKey(subType));
            // End time minus server time in whole seconds, truncated toward zero: a 600-second
            // entry begun 510 seconds ago returns 90.
            return (int)(activeLog.beginDate.AddSeconds(activeLog.durationSeconds) - Timestamp.GetServerDateTime()).TotalSeconds;
        }

        return 0;
    }

    private string GetTimerKey(UnlimitedType subType)
    {
        // Produces keys such as Unlimited-Energy, the format onTimeFinish splits on the separator.
        return TimerKeyPrefix + Seperator + subType.ToString();
    }
}

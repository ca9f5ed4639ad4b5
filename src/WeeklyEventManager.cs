using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Runs the weekly events (delivery, orange). Each event recurs every everyXWeek weeks (the weeks
/// whose number since 1970 modulo everyXWeek is weekMargin), from startDay startHour to endDay
/// endHour UTC server time, plus endDateMarginInSeconds. A player from minLevel takes part until
/// the gold reward completes the event; its score is cleared when a new run starts.
/// </summary>
public class WeeklyEventManager : ZenjectBaseManager<WeeklyEventManager>
{
    private const string CollectionPath = "WeeklyEvents";
    private const string RunKey = "WeeklyEvent.Run.";
    private const string CompletedKey = "WeeklyEvent.Completed.";
    private static readonly DateTime FirstMonday = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc);

    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private SignalBus _signalBus;

    public WeeklyEventCollection eventCollection;

    private readonly Dictionary<WeeklyEventType, bool> _wasActive = new Dictionary<WeeklyEventType, bool>();
    private float _nextCheckTime;
    private int _sceneLevel;

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _mockScoreManager.IsReady() && _inventoryManager.IsReady();
    }

    protected override IEnumerator PreloadAssets()
    {
        ReadCollection<WeeklyEventCollection>(CollectionPath, collection => { eventCollection = collection; });
        yield return WaitForAssets();
    }

    protected override IEnumerator InitializeManager()
    {
        _sceneLevel = _mockScoreManager.GetLevel();
        SceneManager.sceneLoaded += (scene, mode) => _sceneLevel = _mockScoreManager.GetLevel();
        SetManagerReady();
        CheckEvents();
        yield break;
    }

    private void Update()
    {
        if (!IsReady() || Time.realtimeSinceStartup < _nextCheckTime)
        {
            return;
        }

        _nextCheckTime = Time.realtimeSinceStartup + 1f;
        CheckEvents(false);
    }

    public WeeklyEventInfo GetEventInfo(WeeklyEventType type)
    {
        WeeklyEventInfo info = null;
        if (eventCollection != null)
        {
            eventCollection.weeklyEventDic.TryGetValue(type, out info);
        }

        return info;
    }

    public bool IsEventActive(WeeklyEventType type)
    {
        var info = GetEventInfo(type);
        if (info == null || PlayerLevel() < info.minLevel)
        {
            return false;
        }

        var now = Timestamp.GetServerDateTime();
        var start = CalculateStartDateTime(info);
        return start <= now && now < CalculateEndDateTime(info) && !IsCompleted(info, start);
    }

    /// <summary>
    /// The player's level; in a level's play the one it was loaded at, so its win's success popup gets the play's answer
    /// and the level that the win reaches counts from the next scene.
    /// </summary>
    private int PlayerLevel()
    {
        return SceneManager.GetActiveScene().name == LoadingManager.Match3SceneName ? _sceneLevel : _mockScoreManager.GetLevel();
    }

    /// <summary>
    /// Seconds left in the running event; 0 when it is not running.
    /// </summary>
    public double GetRemainingTime(WeeklyEventType type)
    {
        if (!IsEventActive(type))
        {
            return 0;
        }

        return (CalculateEndDateTime(GetEventInfo(type)) - Timestamp.GetServerDateTime()).TotalSeconds;
    }

    /// <summary>
    /// Start of the running run, or of the next one when none is running.
    /// </summary>
    public DateTime CalculateStartDateTime(WeeklyEventInfo info)
    {
        DateTime start, end;
        FindRun(info, out start, out end);
        return start;
    }

    public DateTime CalculateEndDateTime(WeeklyEventInfo info)
    {
        DateTime start, end;
        FindRun(info, out start, out end);
        return end;
    }

    /// <summary>
    /// Ends the running run for this player, e.g. once the gold reward is reached.
    /// </summary>
    public void CompleteEvent(WeeklyEventType type)
    {
        var info = GetEventInfo(type);
        if (info == null)
        {
            return;
        }

        PlayerPrefs.SetString(CompletedKey + type, StartKey(CalculateStartDateTime(info)));
        PlayerPrefs.Save();
        _wasActive[type] = false;
        _signalBus.Fire(new WeeklyEventCompletedSignal(type));
        _signalBus.Fire(new WeeklyEventRefreshUISignal());
    }

    /// <summary>
    /// Starts the event over for this player: score cleared, completion forgotten.
    /// </summary>
    public void ResetEvent(WeeklyEventType type)
    {
        var info = GetEventInfo(type);
        if (info == null)
        {
            return;
        }

        PlayerPrefs.DeleteKey(RunKey + type);
        PlayerPrefs.DeleteKey(CompletedKey + type);
        PlayerPrefs.Save();
        _wasActive.Remove(type);
        CheckEvents();
    }

    /// <summary>
    /// Notices runs that started or ended since the last check, clears the score of a new run and
    /// fires the matching signals; the UI refresh also when asked (a newly loaded HUD starts with
    /// the event buttons hidden).
    /// </summary>
    public void CheckEvents(bool refreshUI = true)
    {
        if (eventCollection == null)
        {
            return;
        }

        bool changed = false;
        foreach (var info in eventCollection.weeklyEvents)
        {
            var type = info.eventType;
            bool active = IsEventActive(type);
            bool wasActive;
            _wasActive.TryGetValue(type, out wasActive);

            if (active)
            {
                var runKey = StartKey(CalculateStartDateTime(info));
                if (PlayerPrefs.GetString(RunKey + type, string.Empty) != runKey)
                {
                    PlayerPrefs.SetString(RunKey + type, runKey);
                    PlayerPrefs.Save();
                    ClearScore(info);
                }
            }

            if (active != wasActive)
            {
                _wasActive[type] = active;
                changed = true;
                if (active)
                {
                    _signalBus.Fire(new WeeklyEventStartedSignal(type));
                }
                else
                {
                    _signalBus.Fire(new WeeklyEventEndedSignal(type));
                }
            }
        }

        if (changed || refreshUI)
        {
            _signalBus.Fire(new WeeklyEventRefreshUISignal());
        }
    }

    private void ClearScore(WeeklyEventInfo info)
    {
        var value = _inventoryManager.GetValue(ExchangeType.SoftCurrency, info.scoreType);
        if (value != 0)
        {
            _inventoryManager.Process(new ExchangeData(ExchangeType.SoftCurrency, (int)info.scoreType, -value), 0);
        }
    }

    private bool IsCompleted(WeeklyEventInfo info, DateTime start)
    {
        return PlayerPrefs.GetString(CompletedKey + info.eventType, string.Empty) == StartKey(start);
    }

    private static string StartKey(DateTime start)
    {
        return start.ToString("yyyyMMddHH");
    }

    /// <summary>
    /// The first run, from last week on, that has not ended yet.
    /// </summary>
    private static void FindRun(WeeklyEventInfo info, out DateTime start, out DateTime end)
    {
        var now = Timestamp.GetServerDateTime();
        int every = Math.Max(1, info.everyXWeek);
        int thisWeek = (int)Math.Floor((now - FirstMonday).TotalDays / 7);

        for (int week = thisWeek - 1; ; week++)
        {
            if (((week - info.weekMargin) % every + every) % every != 0)
            {
                continue;
            }

            var weekStart = FirstMonday.AddDays(week * 7);
            start = weekStart.AddDays(DayIndex(info.startDay)).AddHours(info.startHour);
            end = weekStart.AddDays(DayIndex(info.endDay)).AddHours(info.endHour);
            if (end <= start)
            {
                end = end.AddDays(7);
            }

            end = end.AddSeconds(info.endDateMarginInSeconds);
            if (end > now)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Days from Monday, so Monday is 0 and Sunday 6.
    /// </summary>
    private static int DayIndex(DayOfWeek day)
    {
        return ((int)day + 6) % 7;
    }
}

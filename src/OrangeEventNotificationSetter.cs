/*
 * Waits until the weekly event and notification managers are ready, reads the reminder interval
 * from configuration and schedules the orange event notifications once, then schedules them again
 * whenever an orange event start, end or completion signal arrives. UpdateNotification does
 * nothing when there is no event info or the player's level is below the event's minLevel. While
 * the event is active it replaces only the finish reminder. Otherwise it replaces both the finish
 * reminder and the start notice, timing them in seconds from server time to the event's calculated
 * end and start.
 */
using System.Collections;
using com.calnero.notification;
using FluxCore.Adaptors;
using UnityEngine;
using Zenject;

/// <summary>
/// Keeps the orange event's local notifications in step with the event: while it runs, a reminder
/// some hours before it ends; while it does not, notices for the next start and end.
/// </summary>
public class OrangeEventNotificationSetter : MonoBehaviour
{
    private const int StartNotificationId = 1009;
    private const int FinishNotificationId = 1011;

    [Inject] private WeeklyEventManager _weeklyEventManager;
    [Inject] private NotificationManager _notificationManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private GameConfigurationManager _configurationManager;
    [Inject] private SignalBus _signalBus;

    private int _intervalBeforeFinish;

    /// <summary>
    /// The reminder comes OrangeEvent.ReminderIntervalBeforeFinish seconds before the end, eight
    /// hours by default.
    /// </summary>
    private IEnumerator Start()
    {
        // Event info and notification scheduling are only used once both managers report ready;
        // until then the coroutine checks again every frame.
        yield return new WaitUntil(() => _weeklyEventManager.IsReady() && _notificationManager.IsReady());
        _intervalBeforeFinish = _configurationManager.GetIntConfiguration("OrangeEvent.ReminderIntervalBeforeFinish", 28800);
        UpdateNotification();

        // Subscribing comes after the first update, so a signal raised during the wait is not
        // handled; OnDestroy uses TryUnsubscribe because the object can be destroyed before these
        // subscriptions exist.
        _signalBus.Subscribe<WeeklyEventEndedSignal>(OnWeeklyEvent);
        _signalBus.Subscribe<WeeklyEventCompletedSignal>(OnWeeklyEvent);
        _signalBus.Subscribe<WeeklyEventStartedSignal>(OnWeeklyEvent);
    }

    private void OnDestroy()
    {
        _signalBus.TryUnsubscribe<WeeklyEventEndedSignal>(OnWeeklyEvent);
        _signalBus.TryUnsubscribe<WeeklyEventCompletedSignal>(OnWeeklyEvent);
        _signalBus.TryUnsubscribe<WeeklyEventStartedSignal>(OnWeeklyEvent);
    }

    /// <summary>
    /// There is one overload per signal type, and each ignores weekly event types other than the
    /// orange event.
    /// </summary>
    private void OnWeeklyEvent(WeeklyEventEndedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.OrangeEvent) UpdateNotification();
    }

    private void OnWeeklyEvent(WeeklyEventCompletedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.OrangeEvent) UpdateNotification();
    }

    private void OnWeeklyEvent(WeeklyEventStartedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.OrangeEvent) UpdateNotification();
    }

    private void UpdateNotification()
    {
        var eventInfo = _weeklyEventManager.GetEventInfo(WeeklyEventType.OrangeEvent);
        if (eventInfo == null || eventInfo.minLevel > _mockScoreManager.GetLevel())
        {
            return;
        }

        // The old finish reminder is cancelled by id before any new one is added, so at most one
        // is queued; when the event is active and less than the interval remains, none is left.
        _notificationManager.EndNotification(FinishNotificationId);
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.OrangeEvent))
        {
            var remaining = (int)_weeklyEventManager.GetRemainingTime(WeeklyEventType.OrangeEvent);
            // With the default 28800 seconds and 36000 seconds remaining, the reminder fires in
            // 7200 seconds; with 18000 remaining, no reminder is added.
            if (remaining >= _intervalBeforeFinish)
            {
                _notificationManager.AddNotification(new NotificationDataOrangeEventFinish(remaining - _intervalBeforeFinish));
            }

            return;
        }

        var now = Timestamp.GetServerDateTime();
        var start = _weeklyEventManager.CalculateStartDateTime(eventInfo);
        var end = _weeklyEventManager.CalculateEndDateTime(eventInfo);
        _notificationManager.AddNotification(new NotificationDataOrangeEventFinish((int)(end - now).TotalSeconds - _intervalBeforeFinish));
        _notificationManager.EndNotification(StartNotificationId);
        _notificationManager.AddNotification(new NotificationDataOrangeEventStart((int)(start - now).TotalSeconds));
    }
}

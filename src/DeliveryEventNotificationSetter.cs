/// <summary>
/// Schedules the delivery-event start and finish notifications from weekly event timing. Start
/// waits for the weekly event and notification managers, reads how long before the end the finish
/// reminder should fire, and schedules once. It then subscribes to the started, completed and ended
/// signals, whose handlers rerun UpdateNotification only for the delivery event type.
/// UpdateNotification reschedules only the finish reminder during an active event. Between events
/// it schedules both start and finish notices for the next run, using seasonal text when a seasonal
/// event is active.
/// </summary>
public class DeliveryEventNotificationSetter : UnityEngine.MonoBehaviour
{
    [Zenject.Inject] private WeeklyEventManager _weeklyEventManager;
    [Zenject.Inject] private com.calnero.notification.NotificationManager _notificationManager;
    [Zenject.Inject] private MockScoreManager _mockScoreManager;
    [Zenject.Inject] private GameConfigurationManager _configurationManager;
    [Zenject.Inject] private Zenject.SignalBus _signalBus;
    [Zenject.Inject] private SeasonalEventManager _seasonalEventManager;

    /// <summary>
    /// Seconds before the event's end at which the finish reminder fires. Start sets it with 28800
    /// as the fallback argument.
    /// </summary>
    private int _intervalBeforeFinish;

    private System.Collections.IEnumerator Start()
    {
        yield return new UnityEngine.WaitUntil(IsReady);
        _intervalBeforeFinish = _configurationManager.GetIntConfiguration("DeliveryEvent.ReminderIntervalBeforeFinish", 28800);
        UpdateNotification();
        
        _signalBus.Subscribe<WeeklyEventEndedSignal>(WeeklyEventEnded);
        _signalBus.Subscribe<WeeklyEventCompletedSignal>(WeeklyEventCompleted);
        _signalBus.Subscribe<WeeklyEventStartedSignal>(WeeklyEventStarted);
    }

    protected void OnDestroy()
    {
        _signalBus.TryUnsubscribe<WeeklyEventEndedSignal>(WeeklyEventEnded);
        _signalBus.TryUnsubscribe<WeeklyEventCompletedSignal>(WeeklyEventCompleted);
        _signalBus.TryUnsubscribe<WeeklyEventStartedSignal>(WeeklyEventStarted);
    }

    private bool IsReady()
    {
        return _weeklyEventManager.IsReady() && _notificationManager.IsReady();   
    }

    public void WeeklyEventStarted(WeeklyEventStartedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.DeliveryEvent)
        {
            UpdateNotification();
        }
    }
    
    public void WeeklyEventCompleted(WeeklyEventCompletedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.DeliveryEvent)
        {
            UpdateNotification();
        }
    }
    
    public void WeeklyEventEnded(WeeklyEventEndedSignal signal)
    {
        if (signal.weeklyEventType == WeeklyEventType.DeliveryEvent)
        {
            UpdateNotification();
        }
    }
    
    private void UpdateNotification()
    {
        var eventInfo = _weeklyEventManager.GetEventInfo(WeeklyEventType.DeliveryEvent);
        // Players below the event's minimum level get nothing, and any existing notices are not
        // ended either.
        if (eventInfo.minLevel > _mockScoreManager.GetLevel())
        {
            return;
        }
        
        if (_weeklyEventManager.IsEventActive(WeeklyEventType.DeliveryEvent))
        {
            var remaining = (int)_weeklyEventManager.GetRemainingTime(WeeklyEventType.DeliveryEvent);
            // With less time left than the interval, the reminder moment has passed, so nothing is
            // changed and any earlier finish notice stays. Example: 36000 s left with a 28800 s
            // interval gives a 7200 s delay.
            if (remaining >= _intervalBeforeFinish)
            {
                _notificationManager.EndNotification(Constants.NotificationIdDeliveryEventFinish);
                _notificationManager.AddNotification(new NotificationDataDeliveryEventFinish(remaining - _intervalBeforeFinish, _seasonalEventManager.IsEventActive()));
            }
        }
        else
        {
            var start = _weeklyEventManager.CalculateStartDateTime(eventInfo);
            var end = _weeklyEventManager.CalculateEndDateTime(eventInfo);
            var now = FluxCore.Adaptors.Timestamp.GetServerDateTime();
            // Seconds from server time to the next start and end. The int cast truncates
            // fractional seconds.
            var remainingStart = (int)(start - now).TotalSeconds;
            var remainingFinish = (int)(end - now).TotalSeconds;
            
            _notificationManager.EndNotification(Constants.NotificationIdDeliveryEventFinish);
            // Example: start in 3600 s and end in 90000 s with a 28800 s interval gives a start
            // notice at 3600 s and a finish notice at 61200 s.
            _notificationManager.AddNotification(new NotificationDataDeliveryEventFinish(remainingFinish - _intervalBeforeFinish, _seasonalEventManager.IsEventActive()));
            
            _notificationManager.EndNotification(Constants.NotificationIdDeliveryEventStart);
            _notificationManager.AddNotification(new NotificationDataDeliveryEventStart(remainingStart, _seasonalEventManager.IsEventActive()));
        }
    }
}

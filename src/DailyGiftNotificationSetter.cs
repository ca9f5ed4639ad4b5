/// <summary>
/// Keeps the daily-gift ready notice and forgotten reminder in step with the gift's state. Start
/// waits until the gift, notification and configuration managers all report ready, reads the
/// reminder delay, schedules once, then subscribes to the gift ready and claimed signals so each
/// one reruns UpdateNotification. OnDestroy removes those handlers. While the gift is locked
/// nothing is scheduled or ended.
/// </summary>
public class DailyGiftNotificationSetter : UnityEngine.MonoBehaviour
{
    [Zenject.Inject] private DailyGiftManager _dailyGiftManager;
    [Zenject.Inject] private com.calnero.notification.NotificationManager _notificationManager;
    [Zenject.Inject] private GameConfigurationManager _configurationManager;
    [Zenject.Inject] private Zenject.SignalBus _signalBus;

    /// <summary>
    /// Delay in seconds for the forgotten reminder. Start sets it from configuration with 3600 as
    /// the fallback argument, and SetReminderTime can replace it.
    /// </summary>
    private int _reminderInterval;

    private System.Collections.IEnumerator Start()
    {
        yield return new UnityEngine.WaitUntil(IsReady);
        _reminderInterval = _configurationManager.GetIntConfiguration("DailyGift.ReminderInterval", 3600);
        UpdateNotification();
        
        // Subscribing only after the first update means no signal handler runs before the managers
        // are ready.
        _signalBus.Subscribe<DailyGiftReadySignal>(OnDailyGiftReady);
        _signalBus.Subscribe<DailyGiftClaimedSignal>(OnDailyGiftClaimed);
    }

    protected void OnDestroy()
    {
        // TryUnsubscribe is used because the object can be destroyed while Start is still waiting,
        // before any subscription exists.
        _signalBus.TryUnsubscribe<DailyGiftReadySignal>(OnDailyGiftReady);
        _signalBus.TryUnsubscribe<DailyGiftClaimedSignal>(OnDailyGiftClaimed);
    }

    private bool IsReady()
    {
        return _dailyGiftManager.IsReady() && _notificationManager.IsReady() && _configurationManager.IsReady();   
    }
    
    public void OnDailyGiftReady(DailyGiftReadySignal signal)
    {
        UpdateNotification();
    }
    
    public void OnDailyGiftClaimed(DailyGiftClaimedSignal signal)
    {
        UpdateNotification();
    }

    /// <summary>
    /// Only stores the value and does not reschedule, so it takes effect at the next
    /// UpdateNotification. Start overwrites it if called before readiness.
    /// </summary>
    public void SetReminderTime(int interval)
    {
        _reminderInterval = interval;
    }

    public int GetReminderInterval()
    {
        return _reminderInterval;
    }
    
    private void UpdateNotification()
    {
        if (!_dailyGiftManager.IsDailyGiftUnlocked())
        {
            return;
        }
        
        var remaining = _dailyGiftManager.GetRemainingTime();
        // A positive remaining time schedules the ready notice for when the gift becomes
        // claimable. Zero or less ends it.
        if (remaining > 0)
        {
            _notificationManager.AddNotification(new NotificationDataDailyGiftReady((int)remaining));
        }
        else
        {
            _notificationManager.EndNotification(Constants.NotificationIdDailyGiftReady);
        }
        
        // A gift that is ready but unclaimed gets a reminder _reminderInterval seconds from now.
        // Otherwise any pending reminder is ended.
        if (_dailyGiftManager.IsDailyGiftReady())
        {
            _notificationManager.AddNotification(new NotificationDataDailyGiftForgotten(_reminderInterval));
        }
        else
        {
            _notificationManager.EndNotification(Constants.NotificationIdDailyGiftForgotten);
        }
    }
}

/// <summary>
/// Keeps a single notification for when lives are full again. It schedules once both managers are
/// ready and refreshes on every life update event. When no lives are left to gain, it ends the
/// notification instead.
/// </summary>
public class LifeFullNotificationSetter : UnityEngine.MonoBehaviour
{
    [Zenject.Inject] private LifeManager _lifeManager;
    [Zenject.Inject] private com.calnero.notification.NotificationManager _notificationManager;

    private System.Collections.IEnumerator Start()
    {
        yield return new UnityEngine.WaitUntil(IsReady);
        UpdateNotification();
        
        _lifeManager.OnLifeUpdate += UpdateNotification;
    }
    
    protected void OnDestroy()
    {
        _lifeManager.OnLifeUpdate -= UpdateNotification;
    }

    private bool IsReady()
    {
        return _lifeManager.IsReady() && _notificationManager.IsReady();   
    }

    private void UpdateNotification()
    {
        var gainAmount = _lifeManager.GetMaxGainAmount();
        if (gainAmount == 0)
        {
            _notificationManager.EndNotification(Constants.NotificationIdLifeFull);
            return;
        }

        var remaining = _lifeManager.GetNextUpdateRemainingTime();
        // The first life comes after the current timer, and each further one after a full period.
        // Example: 600 until the next life, gain 3, period 1800 gives 600 + 2 × 1800 = 4200.
        if (gainAmount > 1)
        {
            remaining += (gainAmount - 1) * LifeManager.LifeAddPeriod;
        }
        
        _notificationManager.AddNotification(new NotificationDataLifeFull(remaining));
    }
}

using System.Collections;
using UnityEngine;
using Zenject;

namespace com.calnero.notification
{
    /// <summary>
    /// Keeps the "come back" reminders three and seven days after the last time the game was
    /// played: they are scheduled at start and again whenever the game goes to the background.
    /// </summary>
    public class PeriodicNotificationSetter : MonoBehaviour
    {
        [Inject] private NotificationManager _notificationManager;

        private IEnumerator Start()
        {
            yield return new WaitUntil(() => _notificationManager.IsReady());
            UpdateNotifications();
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused && _notificationManager != null && _notificationManager.IsReady())
            {
                UpdateNotifications();
            }
        }

        private void UpdateNotifications()
        {
            _notificationManager.AddNotification(new NotificationDataPeriodicDay3());
            _notificationManager.AddNotification(new NotificationDataPeriodicDay7());
        }
    }
}

/*
 * Refreshes the Zendesk message notification only when the app is paused or quits, provided the
 * Zendesk manager reports ready.
 */
using System.Collections;
using com.calnero.notification;
using UnityEngine;
using Zenject;

public class ZendeskNotificationSetter : MonoBehaviour
{
    [Inject]
    private ZendeskManager _zendeskManager;
    [Inject]
    private NotificationManager _notificationManager;

    private IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);
    }

    private bool IsReady()
    {
        return _notificationManager.IsReady();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is true when the app goes into the background and false when it resumes, so
        // only the move to the background triggers a refresh.
        if (pauseStatus && _zendeskManager.IsReady())
        {
            UpdateNotification();    
        }
    }

    private void OnApplicationQuit()
    {
        if (_zendeskManager.IsReady()) {
            UpdateNotification();
        }
    }

    private void UpdateNotification()
    {
        var updateCount = _zendeskManager.UpdateCount;

        // With no updates, the pending notification is ended; otherwise one is scheduled with the
        // fixed value 600.
        if (updateCount == 0)
        {
            _notificationManager.EndNotification((int) NotificationIds.ZendeskMessage);
            return;
        }

        _notificationManager.AddNotification(new NotificationDataZendeskMessage(600));
    }
}

/*
 * Keeps one reminder in step with the active special offer. Once both managers report ready, it
 * works out when the reminder should fire. It then recomputes this on every SpecialOfferSignal,
 * scheduling the reminder or ending it when an hour or less remains.
 */
using System;
using System.Collections;
using com.calnero.notification;
using UnityEngine;
using Zenject;

public class SpecialOfferNotificationSetter : MonoBehaviour
{
    [Inject]
    private SpecialOfferManager _specialOfferManager;
    [Inject]
    private NotificationManager _notificationManager;
    [Inject]
    private SignalBus _signalBus;

    private IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);
        UpdateNotification();
        // Subscribing only after the first update means signals sent during the wait are not acted
        // on; that first update covers the state at that point.
        _signalBus.Subscribe<SpecialOfferSignal>(OnSpecialOfferChanged);
    }

    protected void OnDestroy()
    {
        // TryUnsubscribe also covers the case where the object is destroyed before Start finished
        // waiting and so never subscribed.
        _signalBus.TryUnsubscribe<SpecialOfferSignal>(OnSpecialOfferChanged);
    }

    private bool IsReady()
    {
        return _specialOfferManager.IsReady() && _notificationManager.IsReady();
    }

    private void OnSpecialOfferChanged(SpecialOfferSignal specialOfferSignal)
    {
        UpdateNotification();
    }

    private void UpdateNotification()
    {
        var specialOfferEndTime = _specialOfferManager.GetActiveOfferTimeLeft();
        // One hour as whole seconds (3600), and the time left is treated as seconds: 5400 left
        // gives a reminder in 1800, while 3600 or less ends it.
        var startNotificationBeforeEnd = (int) new TimeSpan(0, 1, 0, 0).TotalSeconds;
        var reminderTime = specialOfferEndTime - startNotificationBeforeEnd;
        
        if (reminderTime <= 0)
        {
            _notificationManager.EndNotification((int)NotificationIds.SpecialOfferReminder);
            return;
        }

        _notificationManager.AddNotification(new NotificationDataSpecialOfferReminder(reminderTime));
    }
}

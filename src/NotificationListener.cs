/*
 * Logs notification activity. Each received notification is logged by its id under one action
 * code, and a clicked notification under another. Both subscriptions are made in Start and removed
 * in Dispose.
 */
using System;
using UnityEngine;
using FluxCore;
using Zenject;
using com.calnero.notification;
using com.calnero.puzzlecafe;

public class NotificationListener : MonoBehaviour, IDisposable
{
    [Inject] private SignalBus _signalBus;
    [Inject] private LogManager _logManager;

    private void Start()
    {
        _signalBus.Subscribe<NotificationReceivedSignal>(OnNotificationRecieved);
        _signalBus.Subscribe<NotificationClickedSignal>(OnNotificationClicked);
    }

    public void OnNotificationRecieved(NotificationReceivedSignal signal)
    {
        // One signal can carry several notifications, and each gets its own log entry.
        foreach (var data in signal.ReceivedNotifications)
        {
            _logManager.logAction(200014, data.Id);
        }
    }

    public void OnNotificationClicked(NotificationClickedSignal signal)
    {
        _logManager.logAction(200015, signal.Notification.Id);
    }

    public void Dispose()
    {
        _signalBus.TryUnsubscribe<NotificationReceivedSignal>(OnNotificationRecieved);
        _signalBus.TryUnsubscribe<NotificationClickedSignal>(OnNotificationClicked);
    }
}

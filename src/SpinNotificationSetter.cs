/*
 * Schedules two spin notifications once the spin, notification and configuration managers are
 * ready. One is a SpinReady alert for when the current wait ends; the other is a SpinForgotten
 * reminder while a spin sits ready. The reminder interval is read once from configuration. After
 * that, both notifications are rebuilt on every spin state change reported through the
 * ISpinSubscriber callback.
 */
using System.Collections;
using com.calnero.notification;
using UnityEngine;
using Zenject;

public class SpinNotificationSetter : MonoBehaviour, ISpinSubscriber
{
    [Inject]
    private SpinManager _spinManager;
    [Inject]
    private NotificationManager _notificationManager;
    [Inject]
    private GameConfigurationManager _configurationManager;

    private int _reminderInterval;

    private IEnumerator Start()
    {
        yield return new WaitUntil(IsReady);
        // 3600 is the fallback passed to the lookup, and the interval must be set before the first
        // UpdateNotification, which uses it.
        _reminderInterval = _configurationManager.GetIntConfiguration("Spin.ReminderInterval", 3600);
        UpdateNotification();
        Subscribe();
    }

    protected void OnDestroy()
    {
        CancelSubscription();
    }

    private bool IsReady()
    {
        return _spinManager.IsReady() && _notificationManager.IsReady() && _configurationManager.IsReady();
    }

    public void Subscribe()
    {
        _spinManager.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        if (_spinManager != null)
        {
            _spinManager.RemoveDelegate(this);
        }
    }

    public void OnSpinStateChange(bool state)
    {
        UpdateNotification();
    }

    /// <summary>
    /// This only stores the value, so the SpinForgotten notification already scheduled keeps the
    /// old interval until the next spin state change.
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
        // While spin is locked, nothing is added or ended, so earlier notifications stay as they
        // were.
        if (!_spinManager.IsSpinUnlocked())
        {
            return;
        }

        var spinRemaining = _spinManager.GetRemainingTime();
        
        if (spinRemaining > 0)
        {
            // The remaining time is truncated to int, so for example 90.7 schedules the alert at
            // 90.
            _notificationManager.AddNotification(new NotificationDataSpinReady((int)spinRemaining));
        }
        else
        {
            _notificationManager.EndNotification((int) NotificationIds.SpinReady);
        }

        if (_spinManager.IsSpinReady())
        {
            _notificationManager.AddNotification(new NotificationDataSpinForgotten(_reminderInterval));
        }
        else
        {
            _notificationManager.EndNotification((int) NotificationIds.SpinForgotten);
        }
    }
}

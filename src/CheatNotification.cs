/*
 * Schedules a local test notification from the typed delay, title and body, which are prefilled
 * with 5 and placeholder texts.
 */
using System;
using com.calnero.notification;
using Zenject;
using com.calnero.managers.cheatManager;

public class CheatNotification : BaseCheat
{
    [Inject] private NotificationManager _notificationManager;

    public override void ApplyCheat()
    {
        // If the notification manager is not ready yet, pressing the cheat is silently ignored.
        if (!_notificationManager.IsReady())
        {
            return;
        }

        int? delay = CheatArgumentHelper.GetIntArgument(this, "delay");
        string title = CheatArgumentHelper.GetStringArgument(this, "title");
        string body = CheatArgumentHelper.GetStringArgument(this, "body");

        // A missing or non-positive delay (for example 0), or an empty title or body, throws
        // ArgumentException and schedules nothing.
        if (!delay.HasValue || delay <= 0 || string.IsNullOrEmpty(body) || string.IsNullOrEmpty(title))
        {
            throw new ArgumentException("Parameters is not correct");
        }
        
        _notificationManager.AddNotification(new NotificationDataCheat(title, body, delay.Value));
    }

    public override void Prepare()
    {
        CheatArgumentHelper.SetIntArgument(this, "delay", 5);
        CheatArgumentHelper.SetStringArgument(this, "title", "Notification Title");
        CheatArgumentHelper.SetStringArgument(this, "body", "Notification Text");
    }
}

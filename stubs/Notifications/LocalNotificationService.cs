// Stand-in for the device's local notification service (the phone's scheduler behind the mobile
// notifications plugin): it records what the game schedules and cancels. A notification counts as
// delivered once its fire time has passed; Open marks one as the notification the player tapped.
using System;
using System.Collections.Generic;

namespace DeviceNotifications
{
    public class ScheduledNotification
    {
        public int Id;
        public string Channel;
        public string Title;
        public string Body;
        public DateTime FireTime;
    }

    public static class LocalNotificationService
    {
        private static readonly List<ScheduledNotification> s_Scheduled = new List<ScheduledNotification>();
        private static ScheduledNotification s_Opened;

        public static IReadOnlyList<ScheduledNotification> Scheduled => s_Scheduled;

        /// <summary>
        /// A notification with the same id replaces the one scheduled before.
        /// </summary>
        public static void Schedule(ScheduledNotification notification)
        {
            Cancel(notification.Id);
            s_Scheduled.Add(notification);
        }

        public static void Cancel(int id)
        {
            s_Scheduled.RemoveAll(n => n.Id == id);
        }

        public static void CancelAll()
        {
            s_Scheduled.Clear();
        }

        /// <summary>
        /// Removes and returns the notifications whose fire time is at or before now.
        /// </summary>
        public static List<ScheduledNotification> TakeDelivered(DateTime now)
        {
            var delivered = s_Scheduled.FindAll(n => n.FireTime <= now);
            s_Scheduled.RemoveAll(n => n.FireTime <= now);
            return delivered;
        }

        /// <summary>
        /// The player taps a notification that was delivered (the app is opened from it).
        /// </summary>
        public static void Open(ScheduledNotification notification)
        {
            s_Opened = notification;
        }

        /// <summary>
        /// The notification the app was last opened from, once; null when none.
        /// </summary>
        public static ScheduledNotification TakeOpened()
        {
            var opened = s_Opened;
            s_Opened = null;
            return opened;
        }
    }
}

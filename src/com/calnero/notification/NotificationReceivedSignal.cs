using System.Collections.Generic;

namespace com.calnero.notification
{
    /// <summary>
    /// The notifications delivered while the game was away, fired when it starts or comes back.
    /// </summary>
    public class NotificationReceivedSignal
    {
        public List<NotificationData> ReceivedNotifications;

        public NotificationReceivedSignal(List<NotificationData> receivedNotifications)
        {
            ReceivedNotifications = receivedNotifications;
        }
    }
}

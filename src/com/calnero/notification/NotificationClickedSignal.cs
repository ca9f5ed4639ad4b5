namespace com.calnero.notification
{
    /// <summary>
    /// The notification the player opened the game from.
    /// </summary>
    public class NotificationClickedSignal
    {
        public NotificationData Notification;

        public NotificationClickedSignal(NotificationData notification)
        {
            Notification = notification;
        }
    }
}

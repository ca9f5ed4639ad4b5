public class NotificationDataZendeskMessage : com.calnero.notification.NotificationData
{
    /// <summary>
    /// Support message notice on the support channel; delay in seconds from caller.
    /// </summary>
    public NotificationDataZendeskMessage(int delay)
    {
        Id = 1005;
        Profile = "support";
        Delay = delay;
        TitleText = "localnotification.ingame.zendesk.title";
        BodyText = "localnotification.ingame.zendesk.message";
    }
}

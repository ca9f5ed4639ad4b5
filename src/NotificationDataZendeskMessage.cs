/// <summary>
/// Zendesk message notification in the support profile, firing after the caller's delay with fixed
/// title and body strings.
/// </summary>
public class NotificationDataZendeskMessage : com.calnero.notification.NotificationData
{
    public NotificationDataZendeskMessage(int delay)
    {
        Id = Constants.NotificationIdZendeskMessage;
        Profile = "support";
        Delay = delay;
        TitleText = "localnotification.ingame.zendesk.title";
        BodyText = "localnotification.ingame.zendesk.message";
    }
}

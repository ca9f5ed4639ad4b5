/// <summary>
/// Orange-event start notification in the events_updates profile, firing after the caller's delay
/// with fixed title and body strings.
/// </summary>
public class NotificationDataOrangeEventStart : com.calnero.notification.NotificationData
{
    public NotificationDataOrangeEventStart(int delay)
    {
        Id = Constants.NotificationIdOrangeEventStart;
        Profile = "events_updates";
        Delay = delay;
        TitleText = "localnotification.ingame.orangeeventstart.title";
        BodyText = "localnotification.ingame.orangeeventstart.message";
    }
}

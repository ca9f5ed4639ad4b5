/// <summary>
/// Orange-event finish notification in the events_updates profile, firing after the caller's delay
/// with fixed title and body strings.
/// </summary>
public class NotificationDataOrangeEventFinish : com.calnero.notification.NotificationData
{
    public NotificationDataOrangeEventFinish(int delay)
    {
        Id = Constants.NotificationIdOrangeEventFinish;
        Profile = "events_updates";
        Delay = delay;
        TitleText = "localnotification.ingame.orangeeventfinish.title";
        BodyText = "localnotification.ingame.orangeeventfinish.message";
    }
}

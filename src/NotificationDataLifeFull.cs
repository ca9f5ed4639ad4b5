/// <summary>
/// Lives-full notification in the lives profile. Its delay is the summed refill time computed by
/// the life setter.
/// </summary>
public class NotificationDataLifeFull : com.calnero.notification.NotificationData
{
    public NotificationDataLifeFull(int delay)
    {
        Id = Constants.NotificationIdLifeFull;
        Profile = "lives";
        Delay = delay;
        TitleText = "localnotification.ingame.lifefull.title";
        BodyText = "localnotification.ingame.lifefull.message";
    }
}

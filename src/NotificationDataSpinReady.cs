/// <summary>
/// Spin-ready notification in the daily_gift profile, firing after the caller's delay with fixed
/// title and body strings.
/// </summary>
public class NotificationDataSpinReady : com.calnero.notification.NotificationData
{
    public NotificationDataSpinReady(int delay)
    {
        Id = Constants.NotificationIdSpinReady;
        Profile = "daily_gift";
        Delay = delay;
        TitleText = "localnotification.ingame.spinready.title";
        BodyText = "localnotification.ingame.spinready.message";
    }
}

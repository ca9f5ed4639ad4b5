/// <summary>
/// Daily-gift ready notification in the daily_gift profile. The daily gift setter passes the gift's
/// remaining time as the delay.
/// </summary>
public class NotificationDataDailyGiftReady : com.calnero.notification.NotificationData
{
    public NotificationDataDailyGiftReady(int delay)
    {
        Id = Constants.NotificationIdDailyGiftReady;
        Profile = "daily_gift";
        Delay = delay;
        TitleText = "localnotification.ingame.dailygiftready.title";
        BodyText = "localnotification.ingame.dailygiftready.message";
    }
}

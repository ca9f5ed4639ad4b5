/// <summary>
/// Daily-gift forgotten notification in the daily_gift profile. The daily gift setter schedules it
/// with its reminder interval as the delay.
/// </summary>
public class NotificationDataDailyGiftForgotten : com.calnero.notification.NotificationData
{
    public NotificationDataDailyGiftForgotten(int delay)
    {
        Id = Constants.NotificationIdDailyGiftForgotten;
        Profile = "daily_gift";
        Delay = delay;
        TitleText = "localnotification.ingame.dailygiftforgotten.title";
        BodyText = "localnotification.ingame.dailygiftforgotten.message";
    }
}

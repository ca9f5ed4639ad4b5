/// <summary>
/// Spin-forgotten notification in the daily_gift profile, firing after the caller's delay with
/// fixed title and body strings.
/// </summary>
public class NotificationDataSpinForgotten : com.calnero.notification.NotificationData
{
    public NotificationDataSpinForgotten(int delay)
    {
        Id = Constants.NotificationIdSpinForgotten;
        Profile = "daily_gift";
        Delay = delay;
        TitleText = "localnotification.ingame.spinforgotten.title";
        BodyText = "localnotification.ingame.spinforgotten.message";
    }
}

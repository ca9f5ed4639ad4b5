/// <summary>
/// Comeback notification in the offer_rewards profile, firing after the given delay with fixed
/// comeback title and body strings.
/// </summary>
public class NotificationDataComeback : com.calnero.notification.NotificationData
{
    public NotificationDataComeback(int delay)
    {
        Id = Constants.NotificationIdComeback;
        Profile = "offer_rewards";
        Delay = delay;
        TitleText = "localnotification.periodic.comeback.title";
        BodyText = "localnotification.periodic.comeback.message";
    }
}

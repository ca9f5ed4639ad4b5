/// <summary>
/// Special-offer reminder in the offer_rewards profile, firing after the caller's delay with fixed
/// title and body strings.
/// </summary>
public class NotificationDataSpecialOfferReminder : com.calnero.notification.NotificationData
{
    public NotificationDataSpecialOfferReminder(int delay)
    {
        Id = Constants.NotificationIdSpecialOfferReminder;
        Profile = "offer_rewards";
        Delay = delay;
        TitleText = "localnotification.ingame.specialofferreminder.title";
        BodyText = "localnotification.ingame.specialofferreminder.message";
    }
}

/// <summary>
/// Delivery-event finish notification in events_updates. When isSeasonal is true, ".seasonal" is
/// appended to both strings, so "…finish.title" becomes "…finish.title.seasonal".
/// </summary>
public class NotificationDataDeliveryEventFinish : com.calnero.notification.NotificationData
{
    public NotificationDataDeliveryEventFinish(int delay, bool isSeasonal)
    {
        Id = Constants.NotificationIdDeliveryEventFinish;
        Profile = "events_updates";
        Delay = delay;
        TitleText = "localnotification.ingame.deliveryeventfinish.title";
        BodyText = "localnotification.ingame.deliveryeventfinish.message";
        if (isSeasonal)
        {
            TitleText += ".seasonal";
            BodyText += ".seasonal";
        }
    }
}

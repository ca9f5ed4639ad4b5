/// <summary>
/// Delivery-event start notification in events_updates. When isSeasonal is true, ".seasonal" is
/// appended to both strings, so "…start.message" becomes "…start.message.seasonal".
/// </summary>
public class NotificationDataDeliveryEventStart : com.calnero.notification.NotificationData
{
    public NotificationDataDeliveryEventStart(int delay, bool isSeasonal)
    {
        Id = Constants.NotificationIdDeliveryEventStart;
        Profile = "events_updates";
        Delay = delay;
        TitleText = "localnotification.ingame.deliveryeventstart.title";
        BodyText = "localnotification.ingame.deliveryeventstart.message";
        if (isSeasonal)
        {
            TitleText += ".seasonal";
            BodyText += ".seasonal";
        }        
    }
}

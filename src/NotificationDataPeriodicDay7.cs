/// <summary>
/// Day-7 periodic notification in events_updates. Its delay is fixed rather than passed in: seven
/// days, which is 604800 seconds.
/// </summary>
public class NotificationDataPeriodicDay7 : com.calnero.notification.NotificationData
{
    public NotificationDataPeriodicDay7()
    {
        Id = Constants.NotificationIdPeriodicDay7;
        Profile = "events_updates";
        Delay = (int)(new System.TimeSpan(7, 0, 0, 0)).TotalSeconds;
        TitleText = "localnotification.periodic.day7.title";
        BodyText = "localnotification.periodic.day7.message";
    }
}

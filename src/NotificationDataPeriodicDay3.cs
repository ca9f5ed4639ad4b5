/// <summary>
/// Day-3 periodic notification in events_updates. Its delay is fixed rather than passed in: three
/// days, which is 259200 seconds.
/// </summary>
public class NotificationDataPeriodicDay3 : com.calnero.notification.NotificationData
{
    public NotificationDataPeriodicDay3()
    {
        Id = Constants.NotificationIdPeriodicDay3;
        Profile = "events_updates";
        Delay = (int)(new System.TimeSpan(3, 0, 0, 0)).TotalSeconds;
        TitleText = "localnotification.periodic.day3.title";
        BodyText = "localnotification.periodic.day3.message";
    }
}

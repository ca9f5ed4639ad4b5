/// <summary>
/// Notification with the cheat id and support profile, whose title, body and delay all come from
/// the caller.
/// </summary>
public class NotificationDataCheat : com.calnero.notification.NotificationData
{
    public NotificationDataCheat(string title, string body, int delay)
    {
        Id = Constants.NotificationIdCheat;
        Profile = "support";
        Delay = delay;
        TitleText = title;
        BodyText = body;
    }
}

/// <summary>
/// Next-tournament notification in the events_updates profile, with the caller's delay and fixed
/// title and body strings.
/// </summary>
public class NotificationDataNextTournament : com.calnero.notification.NotificationData
{
    public NotificationDataNextTournament(int delay)
    {
        Id = Constants.NotificationIdNextTournament;
        Profile = "events_updates";
        Delay = delay;
        TitleText = "localnotification.ingame.nexttournament.title";
        BodyText = "localnotification.ingame.nexttournament.message";
    }
}

/// <summary>
/// Tournament-finishing notification in the events_updates profile, firing after the caller's delay
/// with fixed title and body strings.
/// </summary>
public class NotificationDataTournamentFinishing : com.calnero.notification.NotificationData
{
    public NotificationDataTournamentFinishing(int delay)
    {
        Id = Constants.NotificationIdTournamentFinishing;
        Profile = "events_updates";
        Delay = delay;
        TitleText = "localnotification.ingame.tournamentfinishing.title";
        BodyText = "localnotification.ingame.tournamentfinishing.message";
    }
}

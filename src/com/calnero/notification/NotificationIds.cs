namespace com.calnero.notification
{
    /// <summary>
    /// The ids of the notifications that the setters end by name; the numbers are those of
    /// Constants.
    /// </summary>
    public enum NotificationIds
    {
        SpinReady = Constants.NotificationIdSpinReady,
        SpinForgotten = Constants.NotificationIdSpinForgotten,
        SpecialOfferReminder = Constants.NotificationIdSpecialOfferReminder,
        ZendeskMessage = Constants.NotificationIdZendeskMessage,
        TournamentFinishing = Constants.NotificationIdTournamentFinishing,
        TournamentNext = Constants.NotificationIdNextTournament
    }
}

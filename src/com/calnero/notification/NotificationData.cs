namespace com.calnero.notification
{
    /// <summary>
    /// A local notification: its id (one scheduled notification per id), the channel (Profile) it
    /// is shown in, its delay in seconds from scheduling, and the translation keys of its title and
    /// body.
    /// </summary>
    public class NotificationData
    {
        public int Id;
        public string Profile;
        public int Delay;
        public string TitleText;
        public string BodyText;
    }
}

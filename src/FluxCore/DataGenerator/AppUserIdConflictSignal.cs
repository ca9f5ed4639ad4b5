namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Fired when the server signs this device in as another user than the one stored on it.
    /// </summary>
    public class AppUserIdConflictSignal
    {
        public string NewUserId;
        public string OldUserId;

        public AppUserIdConflictSignal(string newUserId, string oldUserId)
        {
            NewUserId = newUserId;
            OldUserId = oldUserId;
        }
    }
}

namespace Core.Manager.Concrete
{
    /// <summary>
    /// One developer log line: its level (e.g. "Warning"), the file it came from and the message.
    /// </summary>
    public class DevLogEntry
    {
        public string level;
        public string file;
        public string message;

        public DevLogEntry(string level, string file, string message)
        {
            this.level = level;
            this.file = file;
            this.message = message;
        }
    }
}

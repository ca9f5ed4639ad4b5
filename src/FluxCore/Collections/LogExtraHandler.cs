namespace FluxCore.Collections
{
    /// <summary>
    /// Holds the log details that the game updates as it runs (LogExtraDetailed); LogManager adds
    /// them to every logged action.
    /// </summary>
    public static class LogExtraHandler
    {
        public static readonly LogExtraDetailed LogExtraDetailed = new LogExtraDetailed();
    }
}

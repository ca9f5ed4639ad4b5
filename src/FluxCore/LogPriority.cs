namespace FluxCore
{
    /// <summary>
    /// Priority tag of a log entry; LogManager writes it with the entry. The callers use several
    /// spellings of the same levels, so each spelling is a member.
    /// </summary>
    public enum LogPriority
    {
        normal,
        Info,
        Low,
        LOW,
        MEDIUM,
        High,
        HIGH,
        Important,
        IMPORTANT,
        IMMEDIATE,
        FIVE,
        P4,
        Error,
        Critical,
        FailWithoutMessage
    }
}

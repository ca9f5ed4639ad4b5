using System;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Conversions of server times given in seconds since 1970 (UTC).
    /// </summary>
    public static class TimeUtils
    {
        public static DateTime SecondsToDateTime(this int seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
        }
    }
}

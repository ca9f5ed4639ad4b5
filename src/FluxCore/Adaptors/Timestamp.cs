using System;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Server time: the local clock corrected by the offset measured against the server at the
    /// last connect (no offset before any connect).
    /// </summary>
    public static class Timestamp
    {
        private static long _offsetSeconds;

        public static void SetServerTime(long serverSeconds)
        {
            _offsetSeconds = serverSeconds - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public static long GetServerTimeInSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + _offsetSeconds;
        }

        public static DateTime GetServerDateTime()
        {
            return DateTimeOffset.FromUnixTimeSeconds(GetServerTimeInSeconds()).UtcDateTime;
        }
    }
}

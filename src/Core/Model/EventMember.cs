using System;

namespace Core.Model
{
    /// <summary>
    /// The player's entry in an event: the leaderboard joined and the score there (as text).
    /// </summary>
    [Serializable]
    public class EventMember
    {
        public string leaderboardId;
        public string scr;
    }
}

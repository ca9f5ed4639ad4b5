using System;

namespace Core.Model
{
    /// <summary>
    /// One member of a leaderboard: app uid, score and join time (server seconds), as text.
    /// </summary>
    [Serializable]
    public class UserLeaderBoard
    {
        public string appuid;
        public string scr;
        public string join;
    }
}

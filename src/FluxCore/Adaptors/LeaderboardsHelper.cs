using System;
using System.Collections.Generic;
using System.Linq;
using Core.Client;
using Core.Model;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Leaderboards on the backend: adding to the player's score and reading the members.
    /// An unknown leaderboard (or a player not on it) fails with ErrorCode 404.
    /// </summary>
    public class LeaderboardsHelper
    {
        private readonly FluxCoreClient _client;

        public LeaderboardsHelper(FluxCoreClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Adds amount to the player's score; success gets the new total. tag names the sender.
        /// </summary>
        public void UpdateLeaderboardsMemberAsync(string leaderboardId, int amount, string tag, Action<EventMember> success, Action<ApiException> error)
        {
            string appuid = _client.appuid;
            _client.Send(server =>
            {
                var entry = server.AddScore(leaderboardId, appuid, amount);
                if (entry == null)
                {
                    throw new ApiException(404, "Not a member of leaderboard " + leaderboardId);
                }
                return new EventMember { leaderboardId = leaderboardId, scr = entry.Score.ToString() };
            }, success, error);
        }

        public void GetLeaderboardsMembersAsync(string leaderboardId, Action<List<UserLeaderBoard>> success, Action<ApiException> error)
        {
            _client.Send(server =>
            {
                var board = server.GetLeaderboard(leaderboardId);
                if (board == null)
                {
                    throw new ApiException(404, "No leaderboard " + leaderboardId);
                }
                return board.Select(e => new UserLeaderBoard { appuid = e.AppUid, scr = e.Score.ToString(), join = e.JoinTime.ToString() }).ToList();
            }, success, error);
        }
    }
}

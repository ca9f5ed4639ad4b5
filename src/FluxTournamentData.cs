using System;
using System.Collections.Generic;

/// <summary>
/// The players entry in one tournament: the event, its end time, the leaderboard, and whether joined (1) or not (0).
/// </summary>
[Serializable]
public class FluxTournamentData
{
    public int TournamentEventId;
    public int TournamentEventEndTime;
    public string TournamentLeaderboardId = string.Empty;
    public int Joined;
}

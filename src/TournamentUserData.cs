/// <summary>
/// Tournament state for the local player; an eventId at or below zero means no event.
/// </summary>
public class TournamentUserData {
    public int eventId;
    public string leaderboardId;
    public int startTime;
    public int endTime;
    public bool joined;
}

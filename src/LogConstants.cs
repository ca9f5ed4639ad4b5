/// <summary>
/// Named ids of logged states and actions, for readable log labels.
/// </summary>
public static class LogConstants
{
    /// <summary>
    /// State logged once per app run when the player is logged in and the main scene starts.
    /// </summary>
    public const int AppStarted = 300000;

    /// <summary>
    /// A match-3 level was passed.
    /// </summary>
    public const int LevelComplete = 100001;
}

namespace Match3
{
    /// <summary>
    /// The kind of a logged match-3 action, sent as the action's value. Tutorial is 5, the value
    /// TutorialRainbowHammer logs its own finish with.
    /// </summary>
    public enum LogType
    {
        Tutorial = 5
    }
}

namespace com.calnero.core.objective
{
    /// <summary>
    /// The task classes, by name: GosInstaller registers each with TaskFactory under its name.
    /// </summary>
    public enum TaskTypes
    {
        PayXStar = (int)TaskType.SPEND_STARS,
        PayXStarWaitYMinute = (int)TaskType.STAY_X_MINUTE,
        FindItem = (int)TaskType.FindItem,
    }
}

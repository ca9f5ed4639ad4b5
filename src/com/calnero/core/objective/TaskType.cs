namespace com.calnero.core.objective
{
    /// <summary>
    /// Task.Type: what the player does for a task. The values match TaskTypes.
    /// </summary>
    public enum TaskType
    {
        None = 0,
        /// <summary>Pay the star price.</summary>
        SPEND_STARS = 1,
        /// <summary>Pay the star price, then wait Y minutes (PayXStarWaitYMinute).</summary>
        STAY_X_MINUTE = 2,
        /// <summary>Pay the star price for an item on the map (parameter "ItemId").</summary>
        FindItem = 3,
    }
}

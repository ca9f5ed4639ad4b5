namespace com.calnero.quests
{
    /// <summary>
    /// State of a quest. The game's files call the same states by several names; those are
    /// aliases. A quest runs from InActive (new, not yet seen in the tasks popup) to activated
    /// (listed), is Completed when all its tasks are done, and EndedCompletely once the player has
    /// accepted it.
    /// </summary>
    public enum QuestStateType
    {
        None = 0,
        InActive = 1,
        Started = InActive,
        Waiting = InActive,
        ACTIVE = InActive,
        activated = 2,
        Locked = activated,
        LOCKED = activated,
        AreaActive = activated,
        Completed = 3,
        Complete = Completed,
        ended = Completed,
        EndedCompletely = 4,
        /// <summary>Skipped: left behind by a finished episode, it will not be played.</summary>
        Hide = 5,
        Deleted = 6,
    }
}

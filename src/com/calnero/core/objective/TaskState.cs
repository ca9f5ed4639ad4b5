namespace com.calnero.core.objective
{
    /// <summary>
    /// State of a task within its quest; the game's files name the timed-task states in more than
    /// one way, those names are aliases.
    /// </summary>
    public enum TaskState
    {
        /// <summary>Waits for the tasks before it.</summary>
        Locked = 0,
        /// <summary>The quest's current task; a timed task whose timer has not started.</summary>
        Active = 1,
        NOTSTARTED = Active,
        /// <summary>A timed task whose timer runs.</summary>
        Countdown = 2,
        RUNNING = Countdown,
        TimedStarted = Countdown,
        /// <summary>A timed task whose timer ran out; it can be done for free.</summary>
        Countup = 3,
        TIMER_FINISHED = Countup,
        TimedComplete = Countup,
        Completed = 4,
        COMPLETED = Completed,
        Deleted = 5,
    }
}

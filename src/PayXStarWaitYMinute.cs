using com.calnero.core.objective;

/// <summary>
/// Task type PayXStarWaitYMinute (TaskType.STAY_X_MINUTE): paying the star price starts a timer
/// of Y minutes (parameter YParameterName); when it has run out the task is done for free.
/// </summary>
public class PayXStarWaitYMinute : Task
{
    public const string YParameterName = "Y";
}

/// <summary>
/// Fired by WeeklyEventManager when a weekly event has completed.
/// </summary>
public class WeeklyEventCompletedSignal
{
    public WeeklyEventType weeklyEventType;

    public WeeklyEventCompletedSignal(WeeklyEventType weeklyEventType)
    {
        this.weeklyEventType = weeklyEventType;
    }
}

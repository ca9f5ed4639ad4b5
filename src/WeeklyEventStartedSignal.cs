/// <summary>
/// Fired by WeeklyEventManager when a weekly event has started.
/// </summary>
public class WeeklyEventStartedSignal
{
    public WeeklyEventType weeklyEventType;

    public WeeklyEventStartedSignal(WeeklyEventType weeklyEventType)
    {
        this.weeklyEventType = weeklyEventType;
    }
}

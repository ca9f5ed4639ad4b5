/// <summary>
/// Fired by WeeklyEventManager when a weekly event has ended.
/// </summary>
public class WeeklyEventEndedSignal
{
    public WeeklyEventType weeklyEventType;

    public WeeklyEventEndedSignal(WeeklyEventType weeklyEventType)
    {
        this.weeklyEventType = weeklyEventType;
    }
}

/// <summary>
/// Fired by WeeklyEventManager when the weekly events' buttons and countdowns should be redrawn.
/// </summary>
public class WeeklyEventRefreshUISignal
{
}

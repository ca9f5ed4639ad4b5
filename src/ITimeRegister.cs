/// <summary>
/// A component whose GameObject owns timers in TimeManager; told when one of them finishes.
/// callTimes is how many periods of a repeating timer passed (1 for a one-off timer).
/// </summary>
public interface ITimeRegister
{
    void onTimeFinish(string subscribeKey, int callTimes = 1);
}

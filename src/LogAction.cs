/// <summary>
/// Reason ids of the spin wheel's logged actions: a free id after the spin use (200002).
/// </summary>
public enum LogAction
{
    SpinReward = 200003
}

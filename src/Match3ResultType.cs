/// <summary>
/// How one match-3 game ended, as recorded by Match3ResultTracker.
/// </summary>
public enum Match3ResultType
{
    Win,
    Lose,
    Quit
}

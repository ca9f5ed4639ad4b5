/// <summary>
/// Counts the oranges earned by merges in the running match-3 level, paid out only when the level
/// is won.
/// </summary>
public class OrangeEventHelper
{
    private int _earnedAmount;

    public void Reset()
    {
        _earnedAmount = 0;
    }

    public void RegisterMerge(int amount)
    {
        _earnedAmount += amount;
    }

    public int GetEarnedAmount()
    {
        return _earnedAmount;
    }
}

/// <summary>
/// Score subtypes as the task files name them; the values are ScoreType's.
/// </summary>
public enum BasicCurrency
{
    NONE = 0,
    COIN = (int)ScoreType.COIN,
    STAR = (int)ScoreType.STAR,
    LIFE = (int)ScoreType.LIFE,
}

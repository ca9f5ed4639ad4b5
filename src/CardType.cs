/// <summary>
/// Score subtypes as some of the game's files name them; the values are ScoreType's.
/// </summary>
public enum CardType
{
    None = 0,
    coin = (int)ScoreType.COIN,
}

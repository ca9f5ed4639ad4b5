/// <summary>
/// Score subtypes as some of the game's files name them; the values are ScoreType's.
/// </summary>
public enum ShopInventoryItems
{
    None = 0,
    Coin = (int)ScoreType.COIN,
}

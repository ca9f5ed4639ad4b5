/// <summary>
/// Subtype of a SCORE exchange: what is counted. Coins are 1, stars 2 and lives 3; the other
/// names used for them are aliases.
/// </summary>
public enum ScoreType
{
    None = 0,
    COIN = 1,
    Coin = COIN,
    Gold = COIN,
    Total = COIN,
    STAR = 2,
    Star = STAR,
    LIFE = 3,
    Delivery = 4,
    Orange = 5,
    GEM = 6,
    WOOD = 7,
    BRICK = 8,
    METAL = 9,
}

/// <summary>
/// Kind of an exchange. The game's files name the same three kinds in several ways, so each kind
/// carries its other names as aliases: SCORE (coins, stars, lives and event scores, keyed by
/// ScoreType), BOOSTER (booster counts, keyed by Match3.BoosterType) and UnlimitedType (timed
/// perks, keyed by global UnlimitedType, value in seconds).
/// </summary>
public enum ExchangeType
{
    None = 0,

    SCORE = 1,
    Score = SCORE,
    COIN = SCORE,
    Coin = SCORE,
    Currency = SCORE,
    SoftCurrency = SCORE,
    HARD_CURRENCY = SCORE,
    Gold = SCORE,
    Resource = SCORE,
    MATERIAL = SCORE,
    SET = SCORE,
    Debit = SCORE,
    card = SCORE,
    Local = SCORE,
    Inventory = SCORE,

    BOOSTER = 2,
    Booster = BOOSTER,
    booster = BOOSTER,
    BoosterInventory = BOOSTER,
    Item = BOOSTER,

    UnlimitedType = 3,
    UnlimitedLife = UnlimitedType,
    Energy = UnlimitedType,
    ResourceTime = UnlimitedType,
    unlimited = UnlimitedType,
}

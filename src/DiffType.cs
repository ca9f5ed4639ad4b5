/// <summary>
/// Kind of an amount change in the diff log (LogManager.logDiff); the score and booster kinds are
/// the numbers the inventory handlers give, the unlimited kinds follow them.
/// </summary>
public enum DiffType
{
    None = 0,
    Coin = 1,
    Life = 2,
    Star = 3,
    Booster = 5,
    Delivery = 6,
    Orange = 7,
    EnergyUnlimited = 8,
    BoosterUnlimited = 9,
    HammerUnlimited = 10,
    MergeHammerUnlimited = 11,
}

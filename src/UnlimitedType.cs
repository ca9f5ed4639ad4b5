/// <summary>
/// Subtype of an UnlimitedType exchange: the perk that runs for a time. Unlimited lives are 1;
/// the three unlimited pre-level boosters follow Match3.BoosterType's order.
/// </summary>
public enum UnlimitedType
{
    None = 0,
    Life = 1,
    life = Life,
    Lives = Life,
    LIVES = Life,
    FREE_LIFE = Life,
    INFINITE_LIFE = Life,
    Energy = Life,
    BombAndFirework = 2,
    BombFirework = BombAndFirework,
    FREE_CHEESE = BombAndFirework,
    DoublePlanes = 3,
    FREE_HAMSTER = DoublePlanes,
    Rainbow = 4,
    FREE_RAINBOW_COOKIE = Rainbow,
    Booster = 5,
    Hammer = 6,
    MergeHammer = 7,
}

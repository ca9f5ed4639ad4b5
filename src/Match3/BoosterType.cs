/*
 * Six booster kinds, with None at zero as the default value.
 */
namespace Match3
{
    public enum BoosterType
    {
        None,
        BombAndFirework,
        DoublePlanes,
        Rainbow,
        Hammer,
        RainbowHammer
    };
}

/*
 * Maps a booster type to its unlimited counterpart. Rainbow, BombAndFirework and DoublePlanes each
 * have one, and every other type, Hammer included, gets UnlimitedType.None.
 */
namespace Match3
{
    static class BoosterTypeExtensions
    {
        public static UnlimitedType GetUnlimitedType(this BoosterType boosterType)
        {
            switch (boosterType)
            {
                case BoosterType.Rainbow:
                    return UnlimitedType.Rainbow;
                case BoosterType.BombAndFirework:
                    return UnlimitedType.BombAndFirework;
                case BoosterType.DoublePlanes:
                    return UnlimitedType.DoublePlanes;
                default:
                    return UnlimitedType.None;
            }
        }
    }
}

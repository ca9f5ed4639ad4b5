/*
 * Debug board actions numbered from Swap at zero: swaps, boosters, power-up drops, obstacles, four
 * wall sides and two erase modes. Values are implicit, so inserting a member shifts every later
 * number.
 */
namespace Match3 {
    public enum DebugActionMode {
        Swap,
        Hammer,
        RainbowHammer,
        Bomb,
        FireworkH,
        FireworkV,
        Plane,
        Rainbow,
        RandomDrop,
        Obstacle,
        IceCube,
        Chain,
        Coconut,
        Stone,
        Barrel,
        BreadsterDouble,
        BreadsterSingle,
        Honey,
        Almond,
        Candle,
        IceCream,
        IceCreamSpecial,
        WallLeft,
        WallRight,
        WallBottom,
        WallUp,
        Jam,
        Carpet,
        Garland,
        BlackBox,
        EraseAll,
        EraseDrop
    }
}

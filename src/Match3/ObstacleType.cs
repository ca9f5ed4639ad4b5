/*
 * Serializable obstacle kinds whose values encode family and variant. Each family has its own
 * block of 50 and starts at one past a multiple of 50, for example Box at 101, so Box3 is 101 + 2
 * = 103.
 */
using System;

namespace Match3 {
    [Serializable]
    public enum ObstacleType {
        None = 0,
        /// <summary>
        /// BlockPlaceholder, at 1, sits below the first family block, which starts at 51.
        /// </summary>
        BlockPlaceholder = 1,
        Biscuit1 = 51,
        Biscuit2 = 52,
        Biscuit3 = 53,

        Box1 = 101,
        Box2 = 102,
        Box3 = 103,
        Box4 = 104,
        Box5 = 105,

        Chain1 = 151,
        Chain2 = 152,

        Coconut1 = 201,
        Coconut2 = 202,
        Coconut3 = 203,

        Stone1 = 251,
        Stone2 = 252,
        Stone3 = 253,

        Candle1 = 301,
        Candle2 = 302,

        Barrel1 = 351,
        Barrel2 = 352,
        Barrel3 = 353,

        IceCube1 = 401,
        IceCube2 = 402,

        BreadsterDouble1 = 451,
        BreadsterDouble2 = 452,

        /// <summary>
        /// BreadsterSingle, at 453, continues the Breadster block after the two double variants
        /// instead of opening a new block.
        /// </summary>
        BreadsterSingle = 453,

        Honey1 = 501,
        Honey2 = 502,
        Honey3 = 503,
        Honey4 = 504,
        Honey5 = 505,
        Honey6 = 506,

        IceCream1 = 551,
        IceCream2 = 552,

        /// <summary>
        /// The four walls use offsets 1 to 4 for direction, not for levels.
        /// </summary>
        WallLeft = 601,
        WallRight = 602,
        WallUp = 603,
        WallDown = 604,

        Jam1 = 651,

        Carpet1 = 701,

        Garland1 = 751,
        Garland2 = 752,
        Garland3 = 753,
        Garland4 = 754,

        BlackBox1 = 801,
        BlackBox2 = 802,
        BlackBox3 = 803,
        BlackBox4 = 804,
        BlackBox5 = 805,

        IceCreamSpecial1 = 851,
        IceCreamSpecial2 = 852,
    }
}

/*
 * Serializable drop kinds with explicit values. Colors, CookieAnimal1, Bomb, Rainbow, Plane and
 * Almond share their numbers with the TargetType members of the same name.
 */
using System;

namespace Match3 {
    [Serializable]
    public enum DropType {
        None = 0,
        Color1 = 1,
        Color2 = 2,
        Color3 = 3,
        Color4 = 4,
        Color5 = 5,
        Color6 = 6,
        CookieAnimal1 = 25,

        RandomColor = 50,

        Bomb = 100,

        FireworkHorizontal = 200,
        FireworkVertical = 300,

        Rainbow = 400,

        Plane = 500,

        Almond = 700
    }
}

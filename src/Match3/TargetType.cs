/*
 * Target kinds. Values up to 700 match the DropType members of the same name, with AnyCookie,
 * Gnome and AnyPowerUp added. Obstacle and block targets start at 1000, one value per family
 * rather than one per variant.
 */
namespace Match3 {
    public enum TargetType {
        None = 0,
        Color1 = 1,
        Color2 = 2,
        Color3 = 3,
        Color4 = 4,
        Color5 = 5,
        Color6 = 6,
        CookieAnimal1 = 25,
        AnyCookie = 29,
        Gnome = 30,
        Bomb = 100,
        /// <summary>
        /// Firework takes DropType.FireworkHorizontal's 200; no target uses 300.
        /// </summary>
        Firework = 200,
        Rainbow = 400,
        Plane = 500,
        AnyPowerUp = 600,
        Almond = 700,

        Box = 1000,
        Biscuit = 1500,
        Chain = 2000,
        Barrel = 2100,
        Stone = 2200,
        Candle = 2300,
        Coconut = 2400,
        IceCube = 2500,
        Breadster = 2600,
        Cupcake = 2700,
        Honey = 2800,
        IceCream = 2900,
        IceCreamSpecial = 2901,
        Jam = 3000,
        Carpet = 3100,
        Smoothie = 3200,
        BlackBox = 3300,
        Pie = 3400,
    }
}

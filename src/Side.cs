/// <summary>
/// Positions spaced by five, from Down at 5 to Up at 45; zero, the default, names no member.
/// </summary>
public enum Side {
    Down = 5,
    Left = 10,
    Leftin = 15,
    CenterLeft = 20,
    Center = 25,
    CenterRight = 30,
    Rightin = 35,
    Right = 40,
    Up = 45
}

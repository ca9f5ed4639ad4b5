/*
 * Editor layers with spaced explicit values and Grid at zero; UpperDrop, at 3500, falls between
 * Drop and Top.
 */
namespace Match3Editor {
    public enum Layer {
        Grid,
        Gnome = 1000,
        Floor = 2000,
        Drop = 3000,
        UpperDrop = 3500,
        Top = 4000,
        Wall = 4500,
        Cover = 4750,
        MetaEnter = 5000,
        MetaExit = 6000,
        NoShuffle = 7000,
        NoJam = 8000,
    }
}

/*
 * Serializable record of a gnome's grid cell and type; for x 3, y 4 and Gnome2x1H, ToString gives
 * "[3,4] Gnome2x1H".
 */
namespace Match3{
  using System;

  [Serializable]
  public class GnomeData {
    public int x;
    public int y;
    public GnomeType gnomeType;
    
    public GnomeData() {
    }

    public GnomeData(int x, int y, GnomeType type) {
      this.x = x;
      this.y = y;
      this.gnomeType = type;
    }

    public override string ToString() {
      return "[" + x + "," + y + "] " + gnomeType.ToString();
    }
  }
}

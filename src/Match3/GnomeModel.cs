/*
 * Holds a gnome's type, its base cell and the cells it covers. The list starts empty; the
 * two-argument constructor leaves it empty, and GnomeModelFactory.Create fills it.
 */
namespace Match3{
  using System.Collections.Generic;

  public class GnomeModel {
    public SquarePosition basePosition;
    public List<SquarePosition> templatePositions = new List<SquarePosition>();
    public GnomeType type;

    public GnomeModel() {
    }
    
    public GnomeModel(SquarePosition pos, GnomeType type) {
      this.type = type;
      basePosition = pos;
    }

    public override string ToString() {
      return type.ToString() + " " + basePosition;
    }
  }
}

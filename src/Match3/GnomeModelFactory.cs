/*
 * Builds a gnome model for a base cell and type, filling templatePositions with each cell the
 * gnome covers. Every cell is the base plus an offset. Horizontal types reach out with Left steps
 * and vertical types with Down steps, so the base is always one of the covered cells.
 */
namespace Match3{
  public class GnomeModelFactory {
    public GnomeModelFactory() {
    }
    
    /// <summary>
    /// Types without a case, such as None, return a model with no template positions.
    /// </summary>
    public static GnomeModel Create(SquarePosition position, GnomeType gnomeType) {
      var model = new GnomeModel();
      model.type = gnomeType;
      model.basePosition = position;

      switch (gnomeType) {
      // Example: Gnome2x1H covers two cells, the base and the base plus Left.
      case GnomeType.Gnome2x1H:
        model.templatePositions.Add(model.basePosition + SquarePosition.Self);
        model.templatePositions.Add(model.basePosition + SquarePosition.Left);
        break;
      case GnomeType.Gnome2x1V:
        model.templatePositions.Add(model.basePosition + SquarePosition.Self);
        model.templatePositions.Add(model.basePosition + SquarePosition.Down);
        break;
      case GnomeType.Gnome3x1H:
        model.templatePositions.Add(model.basePosition + SquarePosition.Self);
        model.templatePositions.Add(model.basePosition + SquarePosition.Left);
        // SquarePosition supports scaling by an int, so Left * 2 is two Left steps from the base.
        model.templatePositions.Add(model.basePosition + (SquarePosition.Left * 2));
        break;
      case GnomeType.Gnome3x1V:
        model.templatePositions.Add(model.basePosition + SquarePosition.Self);
        model.templatePositions.Add(model.basePosition + SquarePosition.Down);
        model.templatePositions.Add(model.basePosition + (SquarePosition.Down * 2));
        break;
      // Ten cells in two rows of five: the base and Left times 1 to 4 form one row. Down,
      // BottomLeft, and BottomLeft plus Left times 1 to 3 form the other.
      case GnomeType.Gnome5x2H:
        model.templatePositions.Add(model.basePosition + SquarePosition.Self);
        model.templatePositions.Add(model.basePosition + SquarePosition.Down);
        model.templatePositions.Add(model.basePosition + SquarePosition.Left);
        model.templatePositions.Add(model.basePosition + (SquarePosition.Left * 2));
        model.templatePositions.Add(model.basePosition + (SquarePosition.Left * 3));
        model.templatePositions.Add(model.basePosition + (SquarePosition.Left * 4));
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomLeft);
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomLeft + SquarePosition.Left);
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomLeft + (SquarePosition.Left * 2));
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomLeft + (SquarePosition.Left * 3));
        break;
      // Mirrors the horizontal case: the base and Down times 1 to 4 form one column. Right,
      // BottomRight, and BottomRight plus Down times 1 to 3 form the other.
      case GnomeType.Gnome5x2V:
        model.templatePositions.Add(model.basePosition + SquarePosition.Self);
        model.templatePositions.Add(model.basePosition + SquarePosition.Right);
        model.templatePositions.Add(model.basePosition + SquarePosition.Down);
        model.templatePositions.Add(model.basePosition + (SquarePosition.Down * 2));
        model.templatePositions.Add(model.basePosition + (SquarePosition.Down * 3));
        model.templatePositions.Add(model.basePosition + (SquarePosition.Down * 4));
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomRight);
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomRight + SquarePosition.Down);
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomRight + (SquarePosition.Down * 2));
        model.templatePositions.Add(model.basePosition + SquarePosition.BottomRight + (SquarePosition.Down * 3));
        break;
      }
      return model;
    }
  }
}

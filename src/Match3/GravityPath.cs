/*
 * Holds a from and to square pair plus the isSide flag.
 */
namespace Match3{
  public class GravityPath {
    public SquarePosition from;
    public SquarePosition to;
    public bool isSide;
  }
}

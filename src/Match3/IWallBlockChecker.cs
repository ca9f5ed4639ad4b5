/*
 * Reports whether a wall stands between two square positions, and returns that wall's model.
 */
namespace Match3 {
    public interface IWallBlockChecker {
        bool IsWallBlockingBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition);
        WallModel GetWallBetween(SquarePosition primaryPosition, SquarePosition secondaryPosition);
    }
}

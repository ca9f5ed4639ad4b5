/*
 * Answers whether walls separate two squares, reading a nested table keyed by primary position and
 * then secondary position. Orthogonal neighbours need one wall between them; diagonal neighbours
 * need one of four wall pairs around them.
 */
using System.Collections.Generic;

namespace Match3 {
	public class WallBlockChecker : IWallBlockChecker {

		Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>> wallModels = new Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>>();
		int diffCol;
		int diffRow;
		int wallCount;

		public WallBlockChecker(Dictionary<SquarePosition, Dictionary<SquarePosition, WallModel>> wallModels) {
			this.wallModels = wallModels;
		}

		/// <summary>
		/// Squares more than one step apart on either axis return false. With diffCol and diffRow
		/// both 1, the diagonal case checks p against p+Down and p+Left, and s against s+Up and
		/// s+Right; any of the four listed pairs blocks.
		/// </summary>
		public bool IsWallBlockingBetween (SquarePosition p, SquarePosition s) {
			wallCount = 0;

			diffCol = p.col - s.col;
			diffRow = p.row - s.row;

			if (diffCol > 1 || diffCol < -1 || diffRow > 1 || diffRow < -1) {
				//not adjacent
				return false;
			}

			//horizontal / vertical
			if (diffCol == 0 || diffRow == 0) {
				return GetWallBetween(p, s) != null;
			}

			//diagonal			
			if (GetWallBetween(p, p + SquarePosition.Down * diffRow) != null && GetWallBetween(p, p + SquarePosition.Left* diffCol) != null) {
				return true;
			}
			
			if (GetWallBetween(s, s + SquarePosition.Up * diffRow) != null && GetWallBetween(s, s + SquarePosition.Right* diffCol) != null) {
				return true;
			}

			if (GetWallBetween(p, p + SquarePosition.Down * diffRow) != null && GetWallBetween(s, s + SquarePosition.Up * diffRow) != null) {
				return true;
			}

			if (GetWallBetween(p, p + SquarePosition.Left * diffCol) != null && GetWallBetween(s, s + SquarePosition.Right * diffCol) != null) {
				return true;
			}

			return false;
		}

		public WallModel GetWallBetween (SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			// The lookup is directional: a wall stored under (a, b) is not found when asked for
			// (b, a).
			if (wallModels.ContainsKey(primaryPosition) && wallModels[primaryPosition].ContainsKey(secondaryPosition)) {
				return wallModels[primaryPosition][secondaryPosition];
			}

			return null;

		}
	}
}

/*
 * Implements IWallBlockChecker with no walls at all: no pair of squares is ever blocked and no
 * wall is ever returned.
 */
using UnityEngine;

namespace Match3 {
	public class NullWallBlockChecker : IWallBlockChecker {

		public bool IsWallBlockingBetween (SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			return false;
		}

		public WallModel GetWallBetween (SquarePosition primaryPosition, SquarePosition secondaryPosition) {
			return null;
		}
	}
}

/*
 * Holds one wall as the pair of squares it separates, plus a durability count.
 */
namespace Match3 {

	public class WallModel {
		public SquarePosition primaryPosition;
		public SquarePosition secondaryPosition;
		public int durability;
	}
}

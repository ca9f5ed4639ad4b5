/*
 * Creates a wall with durability 1 whose primary square is the given square and whose secondary
 * square is the neighbour named by the wall type.
 */
namespace Match3 {

	public class WallModelFactory {

		public static WallModel Create (ObstacleType wallType, SquarePosition mainPosition) {
			var result = new WallModel();
			result.durability = 1;

			result.primaryPosition = mainPosition;

			switch (wallType) {
			case ObstacleType.WallUp:
				result.secondaryPosition = mainPosition + SquarePosition.Up;
				break;
			case ObstacleType.WallDown:
				result.secondaryPosition = mainPosition + SquarePosition.Down;
				break;
			case ObstacleType.WallLeft:
				result.secondaryPosition = mainPosition + SquarePosition.Left;
				break;
			case ObstacleType.WallRight:
				result.secondaryPosition = mainPosition + SquarePosition.Right;
				break;
			// Any other obstacle type leaves secondaryPosition unassigned, at its default value.
			default:
				break;

			}

			return result;
		}
	}
}

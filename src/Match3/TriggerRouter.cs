/*
 * Routes a hit on a board cell through three layers in order: blocks first, then obstacles, then
 * gnome ice. Routing stops at the first layer that does not report Pass. TriggerAround applies the
 * same routing to the four orthogonal neighbours, and honours walls only for neighbour and
 * drop-destroy sources.
 */
namespace Match3 {
	public class TriggerRouter {

		/// <summary>
		/// Convenience overload that passes no source id (-1) and no drop type.
		/// </summary>
		public static void Trigger(SquarePosition position, TriggerSource source) {
			Trigger(position, source, -1, DropType.None);
		}

		public static void Trigger(SquarePosition position, TriggerSource source, DropType sourceType) {
			Trigger(position, source, -1, sourceType);
		}

		/// <summary>
		/// Off-board positions are ignored here, which lets TriggerAround pass the neighbours of
		/// edge cells without checking them. For example, if the block layer returns anything other
		/// than Pass, obstacle and ice durability are left untouched.
		/// </summary>
		public static void Trigger(SquarePosition position, TriggerSource source, int sourceId, DropType sourceType) {
			if (!BoardManager.Instance.ValidatePosition(position))
				return;

			var blockManagerResult = BlockManager.Instance.DecreaseBlockDurability(position, source, sourceId, sourceType);
			if (blockManagerResult != TriggerResult.Pass)
				return;

			var obstacleManagerResult = ObstacleManager.Instance.DecreaseObstacleDurability(position, source, sourceId, sourceType);
			if (obstacleManagerResult != TriggerResult.Pass)
				return;

			GnomeManager.Instance.DecreaseIceDurability(position, source, sourceId, sourceType);
		}

		public static void TriggerAround(SquarePosition position, TriggerSource source) {
			TriggerAround(position, source, -1, DropType.None);
		}

		public static void TriggerAround(SquarePosition position, TriggerSource source, DropType sourceType) {
			TriggerAround(position, source, -1, sourceType);
		}

		public static void TriggerAround(SquarePosition position, TriggerSource source, int sourceId, DropType sourceType) {
			// Walls block only these two sources. Any other source reaches all four neighbours,
			// even through a wall.
			if (source == TriggerSource.Neighbor || source == TriggerSource.DropDestroy) {
				if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Left)) {
					Trigger(position + SquarePosition.Left, source, sourceId, sourceType);
				}
				if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Up)) {
					Trigger(position + SquarePosition.Up, source, sourceId, sourceType);
				}
				if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Right)) {
					Trigger(position + SquarePosition.Right, source, sourceId, sourceType);
				}
				if (!WallManager.Instance.IsWallBlockingBetween(position, position + SquarePosition.Down)) {
					Trigger(position + SquarePosition.Down, source, sourceId, sourceType);
				}

			} else {
				Trigger(position + SquarePosition.Left, source, sourceId, sourceType);
				Trigger(position + SquarePosition.Up, source, sourceId, sourceType);
				Trigger(position + SquarePosition.Right, source, sourceId, sourceType);
				Trigger(position + SquarePosition.Down, source, sourceId, sourceType);
			}
		}
	}

}

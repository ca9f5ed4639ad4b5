/*
 * Honey obstacle storing its board position; accepts Match always, DropDestroy only when that
 * position is not locked, and nothing else.
 */
using UnityEngine;

namespace Match3
{	
	public class HoneyObstacleModel : ObstacleModel {

        public SquarePosition position;

		public HoneyObstacleModel(SquarePosition position)
		{
            this.position = position;
		}

		public override bool CheckTriggerSource(TriggerSource source)
		{
            if (source == TriggerSource.Match)
            {
                return true;
            }
            else if (source == TriggerSource.DropDestroy)
            {
                // A locked position falls through to false.
                if (!BoardManager.Instance.IsLocked(position))
                {
                    return true;
                }
            }
            return false;
        }
	}
}

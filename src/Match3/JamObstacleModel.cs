/*
 * Jam obstacle storing its board position, which JamObstacleController reads by casting; accepts
 * Match always, DropDestroy only when that position is not locked, and nothing else.
 */
using UnityEngine;

namespace Match3
{
	public class JamObstacleModel : ObstacleModel {

        public SquarePosition position;

        public JamObstacleModel(SquarePosition position)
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
                if (!BoardManager.Instance.IsLocked(position))
                {
                    return true;
                }
            }
            return false;
        }

    }
}

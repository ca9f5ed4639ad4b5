/*
 * Garland obstacle that records its board position, carries an immediateDestroySignal flag
 * starting false, and accepts only Match and Neighbor triggers.
 */
using UnityEngine;

namespace Match3
{
	public class GarlandObstacleModel : ObstacleModel 
	{
        public SquarePosition position;
        public bool immediateDestroySignal = false;
        public GarlandObstacleModel(SquarePosition position)
        {
            this.position = position;
        }

        public override bool CheckTriggerSource(TriggerSource source)
		{
			return source == TriggerSource.Match || source == TriggerSource.Neighbor;
		}
	}
}

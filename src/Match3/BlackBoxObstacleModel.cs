/*
 * Black box obstacle that stores its board position and accepts only PowerUp triggers.
 */
using UnityEngine;

namespace Match3
{
	public class BlackBoxObstacleModel : ObstacleModel 
	{
		public SquarePosition position;

		public BlackBoxObstacleModel(SquarePosition position)
		{
			this.position = position;
		}

		public override bool CheckTriggerSource(TriggerSource source)
		{
			return source == TriggerSource.PowerUp;
		}
	}
}

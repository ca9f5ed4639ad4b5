/*
 * A Candle1 accepts Match or Neighbor triggers; any other candle type accepts only PowerUp.
 */
using UnityEngine;

namespace Match3
{		
	public class CandleObstacleModel : ObstacleModel 
	{
		public override bool CheckTriggerSource(TriggerSource source)
		{
			if (type == ObstacleType.Candle1)
				return source == TriggerSource.Match || source == TriggerSource.Neighbor;
			else
				return source == TriggerSource.PowerUp;
		}
	}
}

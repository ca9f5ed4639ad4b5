/*
 * Coconut obstacle accepts only Match and Neighbor triggers; other sources return false.
 */
using UnityEngine;

namespace Match3
{	
	public class CoconutObstacleModel : ObstacleModel 
	{
		public override bool CheckTriggerSource(TriggerSource source)
		{
			return source == TriggerSource.Match || source == TriggerSource.Neighbor;
		}
	}
}

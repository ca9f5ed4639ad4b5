/*
 * Placeholder obstacle that no trigger source can ever affect.
 */
using UnityEngine;

namespace Match3
{
	public class BlockPlaceholderObstacleModel :ObstacleModel 
	{
		public override bool CheckTriggerSource(TriggerSource source)
		{
			return false;
		}
	}
}

/*
 * Chain obstacle accepts only Match and Merge triggers, not Neighbor or PowerUp.
 */
using UnityEngine;

namespace Match3
{
	public class ChainObstacleModel : ObstacleModel 
	{
		public override bool CheckTriggerSource(TriggerSource source)
		{
            return source == TriggerSource.Match || source == TriggerSource.Merge;
        }
	}
}

using UnityEngine;

namespace Match3
{
	public class IceObstacleModel : ObstacleModel 
	{
		/// <summary>
		/// Reacts to power-ups, matches and merges.
		/// </summary>
		public override bool CheckTriggerSource(TriggerSource source)
		{
            return source == TriggerSource.PowerUp || source == TriggerSource.Match || source == TriggerSource.Merge;

        }
    }
}

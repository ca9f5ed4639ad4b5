using UnityEngine;

namespace Match3
{
	public class IceObstacleModel : ObstacleModel 
	{
		/// <summary>
		/// Reacts to matches and merges only.
		/// </summary>
		public override bool CheckTriggerSource(TriggerSource source)
		{
            return source == TriggerSource.Match || source == TriggerSource.Match || source == TriggerSource.Merge;

        }
    }
}

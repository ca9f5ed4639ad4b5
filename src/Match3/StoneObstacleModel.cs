/*
 * Stone obstacle accepts only PowerUp triggers; all other sources return false.
 */
using UnityEngine;

namespace Match3
{	
	public class StoneObstacleModel : ObstacleModel 
	{
		public override bool CheckTriggerSource(TriggerSource source)
		{
			return source == TriggerSource.PowerUp;
		}
	}
}

/*
 * Stone obstacle controller adding nothing to ObstacleController; all behaviour is inherited.
 */
using UnityEngine;

namespace Match3
{	
	public class StoneObstacleController : ObstacleController
	{
	}
}

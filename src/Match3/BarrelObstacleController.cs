/*
 * Declares a barrel obstacle controller that adds no members to ObstacleController.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
	public class BarrelObstacleController : ObstacleController
	{
	}
}

/*
 * Obstacle animation component that adds only a tweenTime setting, default 0.5.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{ 
	public class CupcakeTweenUIAnimationComponent : ObstacleAnimationComponent
	{
		public float tweenTime = 0.5f;
	}
}

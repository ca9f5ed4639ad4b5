/*
 * Obstacle animation component that exposes a tween duration of 0.5 seconds by default.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
	public class BreadTweenUIAnimationComponent : ObstacleAnimationComponent
	{
		public float tweenTime = 0.5f;
	}
}

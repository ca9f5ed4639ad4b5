/*
 * Breadster obstacle animation component that adds no members of its own.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3
{
	public class BreadsterAnimationComponent : ObstacleAnimationComponent
	{
	}
}

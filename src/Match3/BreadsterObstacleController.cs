/*
 * Each destroy animation reserves one Breadster target through TargetManager and keeps the
 * returned id. That reservation is cancelled before the next one is made, or when the bread is
 * released, which also starts the bread tween.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class BreadsterObstacleController : ObstacleController
	{
		public SpriteRenderer breadSprite;

		/// <summary>
		/// -1 means no reservation is pending.
		/// </summary>
		private int lastCommitGuid = -1;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
			ResetTemporaryCommit();
			lastCommitGuid = TargetManager.Instance.CommitTarget(TargetType.Breadster, 1);

			SortingLayerUtils.IncreaseAllSortingOrders(transform, 15000);
			base.Animate(nearEnd, startFall, () =>
			{
				SortingLayerUtils.IncreaseAllSortingOrders(transform, -15000);

				onComplete();
			});
		}

		public void OnBreadRelease()
		{
			ResetTemporaryCommit();
			TargetManager.Instance.CreateBreadTween(breadSprite);
		}

		void ResetTemporaryCommit()
		{
			if (lastCommitGuid != -1)
			{
				TargetManager.Instance.CancelCommit(lastCommitGuid);
				lastCommitGuid = -1;
			}
		}
	}
}

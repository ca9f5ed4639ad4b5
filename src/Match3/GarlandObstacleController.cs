/*
 * Destroys a garland obstacle and spreads the destruction to neighbouring garlands. When the
 * garland's destroy signal is set, both the base animation and the particle use the "Pop" variant
 * of their states. At near-end the garland borders are refreshed. Then, for the Garland1 stage or
 * a signalled pop, each of the four neighbours that holds a garland is primed and triggered, so a
 * connected group pops one garland after another.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class GarlandObstacleController : ObstacleController
	{
		public GameObject garlandParticlePrefab;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
            // Captured before base.Animate so the near-end check uses the stage the garland had
            // when its animation started.
            ObstacleType initialType = obstacleModel.type;
            string animExtra = string.Empty;
            if (((GarlandObstacleModel)obstacleModel).immediateDestroySignal)
            {
                animExtra = "Pop";
            }

            base.Animate(() =>
            {
                ObstacleManager.Instance.garlandBorderController.UpdateBordersAt(((GarlandObstacleModel)obstacleModel).position);

                nearEnd();

                if (initialType == ObstacleType.Garland1 || ((GarlandObstacleModel)obstacleModel).immediateDestroySignal)
                {
                    TriggerGarlandAround();
                }

            }, startFall, onComplete, animExtra);

			GameObject garlandParticle = TrashMan.spawn(garlandParticlePrefab, transform.position, Quaternion.identity);
			garlandParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
			Animator garlandParticleAnimator = garlandParticle.GetComponent<Animator>();
            garlandParticleAnimator.Play(obstacleModel.type.ToString() + animExtra, -1, 0f);
			garlandParticleAnimator.Update(0f);

			((GarlandObstacleView)obstacleView).PlayDestroyAudio();
		}

		public void TriggerGarlandAround()
		{
            foreach (SquarePosition relativePos in SquarePosition.FourNeighbours)
            {
                TriggerNeighbourGarland(((GarlandObstacleModel)obstacleModel).position + relativePos);
            }
		}

		public void TriggerNeighbourGarland(SquarePosition position)
		{
			if (position.squareModel.HasObstacle())
			{
                ObstacleModel obstacleModel = ObstacleManager.Instance.GetPriorObstacle(position.squareModel);
				// The neighbour gets the pop signal, durability 1 and no trigger delay before it
				// is triggered as a power-up hit. With the signal set, its own Animate pops and
				// repeats this spread.
				if (obstacleModel != null && ObstacleManager.Instance.IsGarland(obstacleModel.type))
				{
					((GarlandObstacleModel)obstacleModel).immediateDestroySignal = true;
					((GarlandObstacleModel)obstacleModel).durability = 1;
                    ((GarlandObstacleModel)obstacleModel).triggerDelay = 0f;
					TriggerRouter.Trigger(position, TriggerSource.PowerUp);
				}
			}
		}

		public void PopGarland()
		{

		}

		private void OnMouseDown()
		{
			AnimateClick();
			((GarlandObstacleView)obstacleView).PlayClickAudio();
			PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
		}
	}
}

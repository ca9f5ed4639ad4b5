/*
 * Animates the layered honey obstacle as it loses stages, keyed on the type it had when Animate
 * began. It spawns a stage particle, except for Honey1 over an almond, and keeps the square locked
 * during the animation for stages above Honey1. It refreshes honey borders at near-end and plays
 * an almond state on the last two stages when an almond target can still be added. Breaking Honey6
 * sets a flag so the next animation on the same controller releases a bee.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class HoneyObstacleController : ObstacleController
	{
		public GameObject honeyParticlePrefab;

		public GameObject beePrefab;

		private bool beeBuffer = false;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
            SquarePosition position = ((HoneyObstacleModel)obstacleModel).position;

			SquareModel square = BoardManager.Instance.GetSquare(position);
			bool hasAlmond = square.HasDrop() && square.container.drop.type == DropType.Almond;

            ObstacleType initialType = obstacleModel.type;

            // Reduces to: skip the particle only when the stage is Honey1 and an almond sits in
            // the square.
            if (initialType != ObstacleType.Honey1 || (initialType == ObstacleType.Honey1 && !hasAlmond))
			{
				GameObject honeyParticle = TrashMan.spawn(honeyParticlePrefab, transform.position, Quaternion.identity);
				honeyParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
				Animator honeyParticleAnimator = honeyParticle.GetComponent<Animator>();
				honeyParticleAnimator.Play(initialType.ToString(), -1, 0f);
				honeyParticleAnimator.Update(0f);
			}

			// Create bees from honey field collapsing
			if (initialType == ObstacleType.Honey6)
			{
				beeBuffer = true;
			}
			else if (beeBuffer)
			{
				beeBuffer = false;
				CreateBee();
			}

            // Built once and captured, so UnlockSquare in onComplete gets the same label as
            // LockSquare here. Both steps skip Honey1, so each lock is matched by an unlock.
            string lockLabel = "" + position + "HoneyAnimation " + initialType.ToString();
            if (initialType != ObstacleType.Honey1)
            {
                BoardManager.Instance.LockSquare(position, lockLabel);
            }

			base.Animate(() =>
			{
				ObstacleManager.Instance.honeyBordersController.UpdateBordersAt(position);

				nearEnd();
			}, () =>
			{
				startFall();
			}, () =>
			{
				if (initialType != ObstacleType.Honey1)
				{
					BoardManager.Instance.UnlockSquare(position, lockLabel);
				}

				onComplete();

			});

			if (initialType == ObstacleType.Honey1 || initialType == ObstacleType.Honey2)
			{
				if (TargetManager.Instance.CanAdd(TargetType.Almond) && hasAlmond)
				{
					animator.Play(initialType.ToString() + "Almond", -1, 0f);
					animator.Update(0f);
				}
			}

            switch (initialType)
            {
                case ObstacleType.Honey6:
                    ((HoneyObstacleView)obstacleView).PlayBeeAudio();
                    break;

                case ObstacleType.Honey5:
                    ((HoneyObstacleView)obstacleView).PlayFlower1Audio();
                    break;

                case ObstacleType.Honey4:
                    ((HoneyObstacleView)obstacleView).PlayFlower2Audio();
                    break;

                case ObstacleType.Honey1:
                case ObstacleType.Honey2:
                case ObstacleType.Honey3:
                    ((HoneyObstacleView)obstacleView).PlayHoneyAudio();
                    break;

                default:
                    break;
            }
		}

		private void OnMouseDown()
		{
            // Honey1 to Honey3 send the click animation to the container controller at this
            // square, and the other stages use the base click animation.
            if (obstacleModel.type == ObstacleType.Honey1 ||
                obstacleModel.type == ObstacleType.Honey2 ||
                obstacleModel.type == ObstacleType.Honey3)
            {
                AnimateContaienrHoneyClick();
            }
            else
            {
                AnimateClick();
            }

			PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
		}

		public void AnimateContaienrHoneyClick()
		{
			Vector3 worldPosition = transform.position;
			SquarePosition position = BoardManager.Instance.RealPositionToSquarePosition(worldPosition);
			ContainerController containerController = ContainerManager.Instance.GetContainerController(position);
			// Nothing is animated when no container controller is found at the square.
			if (containerController != null)
			{
                containerController.AnimateHoneyClick();
			}
		}

		public void CreateBee()
		{
			beeBuffer = false;

			GameObject bee = TrashMan.spawn(beePrefab, transform.position, Quaternion.identity);
			// The bee's Root child is reset to local zero before the bee is parented under the
			// animations root.
			bee.transform.Find("Root").localPosition = Vector3.zero;
			bee.transform.SetParent(BoardManager.Instance.animationsRoot);
		}
	}
}

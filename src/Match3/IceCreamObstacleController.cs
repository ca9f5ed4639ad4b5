/*
 * Runs the base destroy animation, then finishes in one of two ways. At the last stage of a
 * collectible kind (IceCream1 or IceCreamSpecial1) whose target can still be added, it plays the
 * "<type>Collect" animator state. Otherwise it spawns a pooled particle named after the type. A
 * click plays the click animation and forwards the square.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class IceCreamObstacleController : ObstacleController
	{
		public GameObject iceCreamParticlePrefab;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
            base.Animate(nearEnd, startFall, onComplete);

            // Each type is paired with its own target kind, so IceCream1 when only IceCreamSpecial
            // can still be added falls through to the particle.
            if ((TargetManager.Instance.CanAdd(TargetType.IceCream) && obstacleModel.type == ObstacleType.IceCream1) ||
                (TargetManager.Instance.CanAdd(TargetType.IceCreamSpecial) && obstacleModel.type == ObstacleType.IceCreamSpecial1))
            {
                animator.Play(obstacleModel.type.ToString() + "Collect", -1, 0f);
                animator.Update(0f);
            }
            else
            {
                GameObject iceCreamParticle = TrashMan.spawn(iceCreamParticlePrefab, transform.position, Quaternion.identity);
                iceCreamParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
                Animator iceCreamParticleAnimator = iceCreamParticle.GetComponent<Animator>();
                iceCreamParticleAnimator.Play(obstacleModel.type.ToString(), -1, 0f);
                iceCreamParticleAnimator.Update(0f);
            }
		}

		private void OnMouseDown()
		{
			AnimateClick();
			PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
		}
	}
}

/*
 * Animates an ice cube by spawning its stage particle, running the base animation, and then asking
 * the container controller at the same square to play its break animation. A click asks that
 * container controller for its fall-stop animation, plays the click sound and forwards the square
 * to the player control manager.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class IceCubeObstacleController : ObstacleController
	{
		public GameObject iceCubeParticlePrefab;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
			GameObject iceCubeParticle = TrashMan.spawn(iceCubeParticlePrefab, transform.position, Quaternion.identity);
			iceCubeParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
			Animator iceCubeParticleAnimator = iceCubeParticle.GetComponent<Animator>();
			iceCubeParticleAnimator.Play(obstacleModel.type.ToString(), -1, 0f);
			iceCubeParticleAnimator.Update(0f);

			base.Animate(nearEnd, startFall, onComplete);
			AnimateIceCubeBreak();
		}

		private void OnMouseDown()
		{
			AnimateIceCubeFallStop();
			((IceCubeObstacleView)obstacleView).PlayClickAudio();
			PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
		}

		public void AnimateIceCubeBreak()
		{
			// The square is derived from this object's world position, and if no container
			// controller is there, no extra animation plays.
			SquarePosition position = BoardManager.Instance.RealPositionToSquarePosition(transform.position);
			ContainerController iceController = ContainerManager.Instance.GetContainerController(position);
			if (iceController != null)
			{
				iceController.AnimateIceCubeBreak();
			}
		}

		public void AnimateIceCubeFallStop()
		{
			SquarePosition position = BoardManager.Instance.RealPositionToSquarePosition(transform.position);
			ContainerController iceController = ContainerManager.Instance.GetContainerController(position);
			if (iceController != null)
			{
				iceController.AnimateIceCubeFallStop();
			}
		}
	}
}

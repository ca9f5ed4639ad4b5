/*
 * Destroys a box obstacle by playing a pooled particle, parented under the board's animations
 * root, whose animator state matches the obstacle type, then runs the base animation. A click
 * plays the click animation and sound and forwards the square under the box.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
	public class BoxObstacleController : ObstacleController
	{
		public GameObject boxParticlePrefab;

		public override void Animate(Action nearEnd, Action startFall, Action onComplete)
		{
			GameObject boxParticle = TrashMan.spawn(boxParticlePrefab, transform.position, Quaternion.identity);
			boxParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
			Animator boxParticleAnimator = boxParticle.GetComponent<Animator>();
			boxParticleAnimator.Play(obstacleModel.type.ToString(), -1, 0f);
			boxParticleAnimator.Update(0f);

			base.Animate(nearEnd, startFall, onComplete);
		}

		private void OnMouseDown()
		{
			AnimateClick();
			((BoxObstacleView)obstacleView).PlayClickAudio();
			PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
		}
	}
}

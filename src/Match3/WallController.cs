/*
 * Drives one wall's view and destruction effects. SetModel stores the model and orients the view;
 * AnimateDestroy needs that model and restarts the matching animation, spawns particles under the
 * board's animation root and hands both callbacks to the animation component.
 */
using UnityEngine;
using System;

namespace Match3 {

	public class WallController : MonoBehaviour {

		public WallView wallView;
		public Animator animator;
		public WallAnimationComponent animationComponent;
		public GameObject verticalParticlePrefab;
		public GameObject horizontalParticlePrefab;

		protected WallModel wallModel;

		public virtual void SetModel (WallModel wallModel) {
			this.wallModel = wallModel;
			this.wallView.SetWall(wallModel);
		}

		public void AnimateDestroy (Action onConnectorUpdate, Action onComplete) {
			var direction = wallModel.primaryPosition - wallModel.secondaryPosition;

			// A zero row difference plays the vertical variant; WallView leaves such walls
			// unrotated.
			if (direction.row == 0) {
				animator.Play("DestroyVertical", -1, 0f);
				var particle = TrashMan.spawn(verticalParticlePrefab, transform.position, new Quaternion());
				particle.transform.SetParent(BoardManager.Instance.animationsRoot);
			} else {
				animator.Play("DestroyHorizontal", -1, 0f);
				var particle = TrashMan.spawn(horizontalParticlePrefab, transform.position, new Quaternion());
				particle.transform.SetParent(BoardManager.Instance.animationsRoot);
			}

			animationComponent.RegisterConnectorUpdateEvent(onConnectorUpdate);
			animationComponent.RegisterAnimationCompleteEvent(onComplete);
		}
	}
}

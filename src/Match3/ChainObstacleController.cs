/*
 * Destroys a chain obstacle by playing a pooled particle named after its type before the base
 * animation. A click restarts the "<type>Click" animator state and forwards the clicked square to
 * the player control manager.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
    public class ChainObstacleController : ObstacleController
    {
        public GameObject chainParticlePrefab;

        public override void Animate(Action nearEnd, Action startFall, Action onComplete)
        {
            GameObject chainParticle = TrashMan.spawn(chainParticlePrefab, transform.position, Quaternion.identity);
            chainParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
            Animator chainParticleAnimator = chainParticle.GetComponent<Animator>();
            chainParticleAnimator.Play(obstacleModel.type.ToString(), -1, 0f);
            chainParticleAnimator.Update(0f);

            base.Animate(nearEnd, startFall, onComplete);
        }

        private void OnMouseDown()
        {
            AnimateClick();
        }

        public void AnimateClick()
        {
            PrepareAnimation();
            // Update(0f) applies the restarted click state immediately.
            animator.Play(obstacleModel.type.ToString() + "Click", -1, 0f);
            animator.Update(0f);

            PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
        }
    }
}

/*
 * Destroys a coconut obstacle by playing a pooled particle, parented under the board's animations
 * root, whose animator state is the obstacle type name, then runs the base animation. A click
 * plays the click animation and sound and forwards the clicked square to the player control
 * manager.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
    public class CoconutObstacleController : ObstacleController
    {
        public GameObject coconutParticlePrefab;

        private void OnMouseDown()
        {
            AnimateClick();
            ((CoconutObstacleView)obstacleView).PlayClickAudio();
            PlayerControlManager.Instance.OnClick(BoardManager.Instance.RealPositionToSquarePosition(transform.position));
        }

        public override void Animate(Action nearEnd, Action startFall, Action onComplete)
        {
            GameObject coconutParticle = TrashMan.spawn(coconutParticlePrefab, transform.position, Quaternion.identity);
            coconutParticle.transform.SetParent(BoardManager.Instance.animationsRoot);
            Animator coconutParticleAnimator = coconutParticle.GetComponent<Animator>();
            coconutParticleAnimator.Play(obstacleModel.type.ToString(), -1, 0f);
            coconutParticleAnimator.Update(0f);

            base.Animate(nearEnd, startFall, onComplete);
        }
    }
}

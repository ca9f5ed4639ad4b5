/*
 * Runs the base destroy animation for a candle and then picks how it finishes. At the Candle1
 * stage it plays the "Candle1Collect" state when the Candle target can still take more, and
 * otherwise plays the first destroy sound. Every other stage plays the second destroy sound.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Match3
{
    public class CandleObstacleController : ObstacleController
    {
        public override void Animate(Action nearEnd, Action startFall, Action onComplete)
        {
            base.Animate(nearEnd, startFall, onComplete);

            if (obstacleModel.type == ObstacleType.Candle1)
            {
                if (TargetManager.Instance.CanAdd(TargetType.Candle))
                {
                    animator.Play(obstacleModel.type.ToString() + "Collect", -1, 0f);
                    animator.Update(0f);
                }
                else
                {
                    ((CandleObstacleView)obstacleView).PlayDestroy1Audio();
                }
            }
            else
            {
                ((CandleObstacleView)obstacleView).PlayDestroy2Audio();
            }
        }

        /// <summary>
        /// Direction comes from the sign of diffPos.col when that is nonzero. Otherwise it comes
        /// from this candle's column relative to the firework base. For example, a candle in the
        /// firework's own column with diffPos.col 0 gets PrepareAnimation but plays no shake.
        /// </summary>
        public void AnimateFireworkShake(SquarePosition self, SquarePosition fireworkBasePosition, SquarePosition diffPos)
        {
            PrepareAnimation();

            if (diffPos.col != 0)
            {
                if (diffPos.col > 0)
                {
                    animator.Play("ShakeRight");
                }
                else
                {
                    animator.Play("ShakeLeft");
                }
            }
            else
            {
                if (self.col - fireworkBasePosition.col > 0)
                {
                    animator.Play("ShakeRight");
                }
                else if (self.col - fireworkBasePosition.col < 0)
                {
                    animator.Play("ShakeLeft");
                }
            }
        }
    }
}

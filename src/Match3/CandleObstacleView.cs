/*
 * Animates a candle obstacle by jumping to the idle state named after its type, and plays its two
 * destroy sounds through AudioPool.
 */
using UnityEngine;

namespace Match3
{
    public class CandleObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            // Candle2 always starts its idle at the beginning; any other type starts at a random
            // normalized time between 0 and 1.
            if (type == ObstacleType.Candle2)
            {
                animator.Play(type.ToString() + "Idle", -1, 0.0f);
            }
            else
            {
                animator.Play(type.ToString() + "Idle", -1, Random.Range(0f, 1f));
            }
            animator.Update(0.0f);
        }

        public void PlayDestroy1Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.CandleDestroy1);
        }

        public void PlayDestroy2Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.CandleDestroy2);
        }
    }
}

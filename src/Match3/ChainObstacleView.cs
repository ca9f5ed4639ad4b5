/*
 * Animates a chain obstacle's idle by type and plays its click and break sounds through AudioPool.
 */
using UnityEngine;

namespace Match3
{
    public class ChainObstacleView : ObstacleView
    {
        public Animator animator;
        public GameObject chain2Object;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type.ToString() + "Idle", -1, 0.0f);
            animator.Update(0.0f);
            // For Chain1 the chain2Object child is destroyed after the idle pose is applied;
            // Unity's Destroy takes effect at the end of the frame.
            if (type == ObstacleType.Chain1)
            {
                Destroy(chain2Object);
            }
        }

        public void PlayClickAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.ChainClick);
        }

        public void PlayBreakAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.ChainDestroy);
        }
    }
}

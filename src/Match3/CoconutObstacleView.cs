/*
 * Animates a coconut obstacle by jumping to the idle state named after its type at normalized time
 * 0, and plays its click and two destroy sounds through the shared AudioPool.
 */
using UnityEngine;

namespace Match3
{
    public class CoconutObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type.ToString() + "Idle", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void PlayClickAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.CoconutClick);
        }

        public void PlayDestroy1Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.CoconutDestroy1);
        }

        public void PlayDestroy2Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.CoconutDestroy2);
        }
    }
}

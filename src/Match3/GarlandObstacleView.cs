/*
 * Animates a garland obstacle by playing the idle state named after its type from the start, and
 * plays garland click and destroy sounds through AudioPool.
 */
using UnityEngine;

namespace Match3
{
    public class GarlandObstacleView : ObstacleView
    {
        public Animator animator;
        public GameObject object2, object3, object4;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play(type.ToString() + "Idle", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void PlayDestroyAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.GarlandDestroy);
        }

        public void PlayClickAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.GarlandClick);
        }
    }
}

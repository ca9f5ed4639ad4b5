/*
 * Drives the box obstacle's look through its Animator: setting a type jumps to that type's idle
 * state, and each of the three audio methods plays one box sound through the shared AudioPool.
 */
using UnityEngine;

namespace Match3
{
    public class BoxObstacleView : ObstacleView
    {
        public Animator animator;
        public GameObject piece2a;
        public GameObject stripe4a;
        public GameObject stripe4b;
        public GameObject piece3a;
        public GameObject piece3b;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            // The state name is the enum name plus Idle, e.g. Box3Idle, started at normalized time
            // 0; Update(0) applies that first frame at once.
            animator.Play(type.ToString() + "Idle", -1, 0.0f);
            animator.Update(0.0f);
        }

        public void PlayClickAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.BoxClick);
        }

        public void PlayDestroy1Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.BoxDestroy1);
        }

        public void PlayDestroy2Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.BoxDestroy2);
        }
    }
}

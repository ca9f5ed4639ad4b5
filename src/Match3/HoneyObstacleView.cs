/*
 * Drives the honey obstacle's look through its Animator and plays its sounds through the shared
 * AudioPool singleton. SetObstacleType jumps to the idle state named after the obstacle type, and
 * each audio method sends one fixed Match3AudioType to the pool.
 */
namespace Match3
{
    using Debug = UnityEngine.Debug;
    using UnityEngine;

    public class HoneyObstacleView : ObstacleView
    {
        public Animator animator;
        public GameObject beeGameObject1;
        public GameObject beeGameObject2;
        public GameObject beeGameObject3;
        public GameObject flowerGameObject;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;

            // Honey6 starts its idle loop at a random normalized time between 0 and 1, so several
            // Honey6 tiles don't animate in step; other types start at 0.
            if (type == ObstacleType.Honey6)
            {
                animator.Play($"{type.ToString()}Idle", -1, Random.Range(0f, 1f));
            }
            else
            {
                animator.Play($"{type.ToString()}Idle", -1, 0f);
            }
            // Update(0) evaluates the new state without advancing time, so the pose shows at once.
            animator.Update(0);
        }
        
        public void PlayBeeAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.HoneyBee);
        }

        public void PlayFlower1Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.HoneyFlower1);
        }

        public void PlayFlower2Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.HoneyFlower2);
        }

        public void PlayHoneyAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.HoneyDestroy);
        }
    }
}

/*
 * Puts the ice cream obstacle's Animator into the idle state named after its type, from the start,
 * and plays its destroy sound through AudioPool.
 */
namespace Match3
{
    using Debug = UnityEngine.Debug;
    using UnityEngine;

    public class IceCreamObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play($"{type.ToString()}Idle", -1, 0f);

            // A zero-length update applies the state right away.
            animator.Update(0);
        }
        
        public void PlayDestroy1Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.IceCreamDestroy1);
        }
    }
}

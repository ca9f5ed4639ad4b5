/*
 * Puts the ice obstacle's Animator into the idle state named after its type, starting at time 0,
 * and exposes two destroy sounds played through AudioPool.
 */
namespace Match3
{
    using Debug = UnityEngine.Debug;
    using UnityEngine;

    public class IceObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            // Layer -1 plays the first state with this name found in any layer.
            animator.Play($"{type.ToString()}Idle", -1, 0f);

            animator.Update(0);
        }
        
        public void PlayDestroy1Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.IceDestroy1);
        }
        
        public void PlayDestroy2Audio()
        {
            AudioPool.Instance.Play(Match3AudioType.IceDestroy2);
        }
    }
}

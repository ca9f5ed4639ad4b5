/*
 * Sets the ice cube obstacle's Animator to the type's idle state from its start and offers click
 * and break sounds, which play the JellyClick and JellyDestroy audio types.
 */
namespace Match3
{
    using Debug = UnityEngine.Debug;
    using UnityEngine;

    public class IceCubeObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            animator.Play($"{type.ToString()}Idle", -1, 0f);

            // Evaluates the new state with zero elapsed time so the pose is visible immediately.
            animator.Update(0);
        }
        
        public void PlayClickAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.JellyClick);
        }

        public void PlayBreakAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.JellyDestroy);
        }
    }
}

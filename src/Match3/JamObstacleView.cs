/*
 * Jam obstacle view with no per-type visuals: SetObstacleType does nothing, and PlayDestroyAudio
 * plays the jam destroy sound.
 */
namespace Match3
{
    using Debug = UnityEngine.Debug;
    using UnityEngine;

    public class JamObstacleView : ObstacleView
    {
        public override void SetObstacleType(ObstacleType type)
        {
        }
        
        public void PlayDestroyAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.JamDestroy);
        }
    }
}

/*
 * Animates a breadster obstacle and plays its action sound; its sorting override adds order times
 * 10 to every sorting order under its transform, e.g. order 12 adds 120.
 */
using UnityEngine;

namespace Match3
{
    public class BreadsterObstacleView : ObstacleView
    {
        public Animator animator;

        public override void SetObstacleType(ObstacleType type)
        {
            animator.enabled = true;
            // Each instance starts its idle loop at a random point between 0 and 1, so neighbours
            // are not in phase.
            animator.Play(type.ToString() + "Idle", -1, Random.Range(0f, 1f));
            animator.Update(0.0f);
        }

        public void PlayActionAudio()
        {
            AudioPool.Instance.Play(Match3AudioType.Breadster);
        }

        public override void SetOrderLayer(int order)
        {
            SortingLayerUtils.IncreaseAllSortingOrders(transform, order * 10);
        }
    }
}

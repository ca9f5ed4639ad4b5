/*
 * Shows stone obstacles by swapping the SpriteRenderer's sprite according to the obstacle type,
 * with no Animator involved.
 */
namespace Match3
{
    using Debug = UnityEngine.Debug;
    using UnityEngine;

    public class StoneObstacleView : ObstacleView
    {
        public SpriteRenderer spriteRenderer;
        public Sprite stone1Sprite;
        public Sprite stone2Sprite;
        public Sprite stone3Sprite;

        public override void SetObstacleType(ObstacleType type)
        {
            // Only Stone1, Stone2 and Stone3 change the sprite; any other type falls through and
            // leaves the current sprite unchanged.
            switch (type)
            {
                case ObstacleType.Stone1:
                    spriteRenderer.sprite = stone1Sprite;
                    break;
                case ObstacleType.Stone2:
                    spriteRenderer.sprite = stone2Sprite;
                    break;
                case ObstacleType.Stone3:
                    spriteRenderer.sprite = stone3Sprite;
                    break;
            }
        }
    }
}

/*
 * Shows a barrel obstacle by swapping sprites: each of the three barrel tiers maps to its own
 * assigned sprite on one SpriteRenderer, with no animator involved.
 */
using UnityEngine;

namespace Match3
{
    public class BarrelObstacleView : ObstacleView
    {
        public SpriteRenderer spriteRenderer;
        public Sprite barrel1Sprite;
        public Sprite barrel2Sprite;
        public Sprite barrel3Sprite;

        public override void SetObstacleType(ObstacleType type)
        {
            // Types other than the three barrel tiers leave the current sprite unchanged.
            switch (type)
            {
                case ObstacleType.Barrel1:
                    spriteRenderer.sprite = barrel1Sprite;
                    break;
                case ObstacleType.Barrel2:
                    spriteRenderer.sprite = barrel2Sprite;
                    break;
                case ObstacleType.Barrel3:
                    spriteRenderer.sprite = barrel3Sprite;
                    break;
            }
        }
    }
}

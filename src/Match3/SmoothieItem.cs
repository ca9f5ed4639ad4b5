/*
 * Shows one of six colour sprites on a world-space SpriteRenderer, chosen by a drop type.
 */
using UnityEngine;

namespace Match3
{
    public class SmoothieItem : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;

        public Sprite color1;
        public Sprite color2;
        public Sprite color3;
        public Sprite color4;
        public Sprite color5;
        public Sprite color6;

        public DropType dropType;

        public void SetItem(DropType dropType)
        {
            // The type is stored before the switch, so it is kept even when no sprite matches.
            this.dropType = dropType;

            // Color1 through Color6 map in order to the matching sprite fields; for example,
            // Color3 shows color3.
            switch (dropType)
            {
                case DropType.Color1:
                    spriteRenderer.sprite = color1;
                    break;
                case DropType.Color2:
                    spriteRenderer.sprite = color2;
                    break;
                case DropType.Color3:
                    spriteRenderer.sprite = color3;
                    break;
                case DropType.Color4:
                    spriteRenderer.sprite = color4;
                    break;
                case DropType.Color5:
                    spriteRenderer.sprite = color5;
                    break;
                case DropType.Color6:
                    spriteRenderer.sprite = color6;
                    break;
                default:
                    // Any other drop type, None included, clears the sprite so nothing is drawn.
                    spriteRenderer.sprite = null;
                    break;
            }
        }
    }
}

/*
 * Shows the target icon of a table cloth. SetView maps a target type to a sprite, taken either
 * from this component's own fields or from the shared TargetSprites instance.
 */
using UnityEngine;

namespace Match3
{
    public class TableClothTargetView : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;

        public Sprite color1;
        public Sprite color2;
        public Sprite color3;
        public Sprite color4;
        public Sprite color5;
        public Sprite color6;

        /// <summary>
        /// Sprites for the target types that are not drawn from the shared TargetSprites set.
        /// </summary>
        public Sprite almondSprite;
        public Sprite cupcakeSprite;
        public Sprite breadsterSprite;
        public Sprite iceCreamSprite;
        public Sprite iceCreamSpecialSprite;
        public Sprite smoothieSprite;


        public void SetView(TargetType targetType)
        {
            // Color1 to Color6 pick the matching colour field in order.
            switch (targetType)
            {
                case TargetType.Color1:
                    spriteRenderer.sprite = color1;
                    break;
                case TargetType.Color2:
                    spriteRenderer.sprite = color2;
                    break;
                case TargetType.Color3:
                    spriteRenderer.sprite = color3;
                    break;
                case TargetType.Color4:
                    spriteRenderer.sprite = color4;
                    break;
                case TargetType.Color5:
                    spriteRenderer.sprite = color5;
                    break;
                case TargetType.Color6:
                    spriteRenderer.sprite = color6;
                    break;
                case TargetType.CookieAnimal1:
                    // CookieAnimal1, Coconut, IceCube, Gnome, Stone, Candle, Honey, Jam and Carpet
                    // read from TargetSprites.Instance, so those icons follow the shared set
                    // rather than anything assigned on this component.
                    spriteRenderer.sprite = TargetSprites.Instance.cookie1;
                    break;
                case TargetType.Coconut:
                    spriteRenderer.sprite = TargetSprites.Instance.coconut;
                    break;
                case TargetType.IceCube:
                    // IceCube shows the shared set's jelly sprite.
                    spriteRenderer.sprite = TargetSprites.Instance.jelly;
                    break;
                case TargetType.Breadster:
                    // Breadster, Cupcake, IceCream, IceCreamSpecial, Smoothie and Almond use
                    // sprites assigned on this component.
                    spriteRenderer.sprite = breadsterSprite;
                    break;
                case TargetType.Cupcake:
                    spriteRenderer.sprite = cupcakeSprite;
                    break;
                case TargetType.Gnome:
                    spriteRenderer.sprite = TargetSprites.Instance.gnome;
                    break;
                case TargetType.Stone:
                    spriteRenderer.sprite = TargetSprites.Instance.stone;
                    break;
                case TargetType.Candle:
                    spriteRenderer.sprite = TargetSprites.Instance.candle;
                    break;
                case TargetType.Honey:
                    spriteRenderer.sprite = TargetSprites.Instance.honey;
                    break;
                case TargetType.IceCream:
                    spriteRenderer.sprite = iceCreamSprite;
                    break;
                case TargetType.IceCreamSpecial:
                    spriteRenderer.sprite = iceCreamSpecialSprite;
                    break;
                case TargetType.Jam:
                    spriteRenderer.sprite = TargetSprites.Instance.jam;
                    break;
                case TargetType.Carpet:
                    spriteRenderer.sprite = TargetSprites.Instance.carpet;
                    break;
                case TargetType.Smoothie:
                    spriteRenderer.sprite = smoothieSprite;
                    break;
                case TargetType.Almond:
                    spriteRenderer.sprite = almondSprite;
                    break;
                default:
                    // An unlisted target type leaves the previous sprite showing.
                    break;
            }
        }
    }
}

/*
 * Shows a level target's icon in a UI Image. It maps a TargetType to a sprite from the
 * TargetSprites singleton, and for three types it uses a DropManager tween sprite instead when
 * isTween is set. The TargetModel overload stores the model and forwards its targetType. Both
 * overloads are virtual, so a subclass can change the mapping.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class TargetItemViewUI : MonoBehaviour
    {
        public Image dropSpriteRenderer;

        private TargetModel model;

        /// <summary>
        /// Uses the default isTween of false, so a model always gets the TargetSprites icon and
        /// never the DropManager tween sprite.
        /// </summary>
        public virtual void SetDropType(TargetModel model)
        {
            this.model = model;
            SetDropType(model.targetType);
        }

        /// <summary>
        /// isTween only matters for IceCream, IceCreamSpecial and Almond; every other case ignores
        /// it.
        /// </summary>
        public virtual void SetDropType(TargetType targetType, bool isTween = false)
        {
            // The Image is enabled before the switch. It stays enabled for BlackBox, which clears
            // the sprite, and for any TargetType without a case, which keeps whatever sprite was
            // there before.
            dropSpriteRenderer.enabled = true;
            
            switch (targetType)
            {
                // Each case reads TargetSprites.Instance when it runs, so that singleton must
                // exist before a target is shown; Color1 to Color6 map in order to color1 to
                // color6.
                case TargetType.Color1:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.color1;
                    break;
                case TargetType.Color2:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.color2; 
                    break;
                case TargetType.Color3:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.color3;
                    break;
                case TargetType.Color4:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.color4;
                    break;
                case TargetType.Color5:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.color5;
                    break;
                case TargetType.Color6:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.color6;
                    break;
                // CookieAnimal1 has its own sprite, and AnyCookie has a separate generic one.
                case TargetType.CookieAnimal1:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.cookie1; 
                    break;
                case TargetType.AnyCookie:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.anyCookie;
                    break;
                case TargetType.Coconut:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.coconut;
                    break;
                // IceCube is drawn with the jelly sprite.
                case TargetType.IceCube:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.jelly;
                    break;
                case TargetType.Breadster:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.breadster;
                    break;
                case TargetType.Cupcake:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.cupcake;
                    break;
                case TargetType.Pie:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.pie;
                    break;
                case TargetType.Gnome:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.gnome;
                    break;
                case TargetType.Bomb:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.bomb;
                    break;
                case TargetType.Firework:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.firework;
                    break;
                case TargetType.Rainbow:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.rainbow;
                    break;
                case TargetType.Plane:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.plane;
                    break;
                 case TargetType.AnyPowerUp:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.anyPowerUp;
                    break;
                case TargetType.Box:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.box;
                    break;
                // With a null sprite, Unity's Image draws a plain rectangle in its color rather
                // than hiding.
                case TargetType.BlackBox:
                    dropSpriteRenderer.sprite = null;
                    break;
                // Biscuit is drawn with the ice sprite.
                case TargetType.Biscuit:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.ice;
                    break;
                case TargetType.Chain:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.chain;
                    break;
                case TargetType.Stone:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.stone;
                    break;
                case TargetType.Candle:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.candle;
                    break;
                case TargetType.Honey:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.honey;
                    break;
                case TargetType.Jam:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.jam;
                    break;
                case TargetType.Carpet:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.carpet;
                    break;
                case TargetType.Smoothie:
                    dropSpriteRenderer.sprite = TargetSprites.Instance.smoothie;
                    break;
                case TargetType.IceCream:
                    // For example, SetDropType(TargetType.IceCream, true) shows DropManager's
                    // iceCreamTweenSprite, while SetDropType(model) for the same type shows
                    // TargetSprites' iceCream.
                    if (isTween)
                    {
                        dropSpriteRenderer.sprite = DropManager.Instance.iceCreamTweenSprite;
                    }
                    else
                    {
                        dropSpriteRenderer.sprite = TargetSprites.Instance.iceCream;
                    }
                    break;
                case TargetType.IceCreamSpecial:
                    // Same choice as IceCream: the DropManager sprite while tweening, otherwise
                    // the TargetSprites icon.
                    if (isTween)
                    {
                        dropSpriteRenderer.sprite = DropManager.Instance.iceCreamSpecialTweenSprite;
                    }
                    else
                    {
                        dropSpriteRenderer.sprite = TargetSprites.Instance.iceCreamSpecial;
                    }
                    break;
                case TargetType.Almond:
                    // Almond follows the same rule as the two ice cream cases.
                    if (isTween)
                    {
                        dropSpriteRenderer.sprite = DropManager.Instance.almondTweenSprite;
                    }
                    else
                    {
                        dropSpriteRenderer.sprite = TargetSprites.Instance.almond;
                    }
                    break;
            }
        }
    }
}

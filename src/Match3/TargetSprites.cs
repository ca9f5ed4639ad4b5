/*
 * Holds the sprites for goal icons, grouped in the Inspector into drops, power-ups and obstacles.
 * Awake stores the instance in a static field so other code can reach it without a reference. A
 * later Awake on another instance replaces the earlier one, and the field stays null until some
 * instance has woken.
 */
using UnityEngine;

namespace Match3
{
    public class TargetSprites : MonoBehaviour
    {
        public static TargetSprites Instance;

        [Header("Drops")]
        public Sprite color1;
        public Sprite color2;
        public Sprite color3;
        public Sprite color4;
        public Sprite color5;
        public Sprite color6;

        [Header("PowerUps")]
        public Sprite bomb;
        public Sprite firework;
        public Sprite rainbow;
        public Sprite plane;
        public Sprite anyPowerUp;

        [Header("Obstacles")]
        public Sprite anyCookie;
        public Sprite cookie1;
        public Sprite box;
        public Sprite ice;
        public Sprite chain;
        public Sprite stone;
        public Sprite candle;
        public Sprite blackBox;
        public Sprite gnome;
        public Sprite coconut;
        public Sprite jelly;
        public Sprite breadster;
        public Sprite cupcake;
        public Sprite pie;
        public Sprite jam;
        public Sprite carpet;
        public Sprite honey;
        public Sprite almond;
        public Sprite iceCream;
        public Sprite iceCreamSpecial;
        public Sprite smoothie;

        private void Awake()
        {
            Instance = this;
        }
    }
}

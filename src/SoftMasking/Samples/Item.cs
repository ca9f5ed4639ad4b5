/*
 * Fills a sample item's image, title, description and two bars from the given values, skipping any
 * reference left unassigned in the prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples {
    public class Item : MonoBehaviour {
        public Image image;
        public Text title;
        public Text description;
        public RectTransform healthBar;
        public RectTransform damageBar;
        
        public void Set(string name, Sprite sprite, Color color, float health, float damage) {
            if (image) {
                image.sprite = sprite;
                image.color = color;
            }
            if (title) {
                title.text = name;
            }
            if (description) {
                description.text = "The short description of " + name;
            }
            // Health and damage become each bar's right anchor, so a value of 0.75 puts that edge
            // three quarters of the way across the parent.
            if (healthBar) {
                healthBar.anchorMax = new Vector2(health, 1);
            }
            if (damageBar) {
                damageBar.anchorMax = new Vector2(damage, 1);
            }
        }
    }
}

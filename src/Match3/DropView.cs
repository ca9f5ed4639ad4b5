/*
 * Base view for a drop: it keeps the bound model, resets its own local transform on refresh, and
 * turns child sprite renderers for directional animations.
 */
using UnityEngine;

namespace Match3
{
    public class DropView : MonoBehaviour
    {
        protected DropModel model;

        public virtual void SetDropType(DropModel model)
        {
            this.model = model;
            RefreshView();
        }

        public virtual void RefreshView()
        {
            this.transform.localScale = Vector3.one;
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
        }

        public virtual void ResetSpriteRotations()
        {
            var sprites = this.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                sprite.transform.localRotation = Quaternion.identity;
            }
        }

        public virtual void RotateSprites(float degree)
        {
            // GetComponentsInChildren includes this object's own renderer and skips inactive
            // children by default.
            var sprites = this.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                // Resetting before rotating makes the angle absolute: two calls with 90 leave the
                // sprites at 90, not 180.
                sprite.transform.localRotation = Quaternion.identity;
                sprite.transform.Rotate(0, 0, degree);
            }
        }

        public virtual void RotateSprites(Vector3 degrees)
        {
            var sprites = this.GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                sprite.transform.localRotation = Quaternion.identity;
                sprite.transform.Rotate(degrees);
            }
        }
    }
}

using UnityEngine;

namespace FluxCore.Game.Controllers
{
    /// <summary>
    /// Measuring helpers for GameObjects.
    /// </summary>
    public static class GameObjectTools
    {
        /// <summary>
        /// The smallest box holding the bounds of every collider on the object and its children
        /// (inactive ones too); a box of no size at the object's position when it has none.
        /// </summary>
        public static Bounds GetMaxBoundsByCollider(this GameObject gameObject)
        {
            var colliders = gameObject.GetComponentsInChildren<Collider>(true);
            if (colliders.Length == 0)
            {
                return new Bounds(gameObject.transform.position, Vector3.zero);
            }
            var bounds = colliders[0].bounds;
            for (int i = 1; i < colliders.Length; i++)
            {
                bounds.Encapsulate(colliders[i].bounds);
            }
            return bounds;
        }
    }
}

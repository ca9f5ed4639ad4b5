// Stand-in for the Unity engine's physics: colliders and rigidbodies keep their values; Physics.Raycast and
// OverlapSphere test against the axis-aligned world boxes of the enabled colliders on active objects. No simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.zero;
        /// <summary>
        /// The world box puts the centre through the transform but only scales the size, so
        /// rotation is left out. Unity's bounds enclose the rotated collider.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(LocalSize, transform.lossyScale);
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
        internal Vector3 ClosestPoint(Vector3 p) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 LocalCenter => center;
        internal override Vector3 LocalSize => new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider is object ? collider.transform : null;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Active() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { float s = a; a = b; b = s; }
            t0 = Mathf.Max(t0, a); t1 = Mathf.Min(t1, b);
            return t0 <= t1;
        }

        /// <summary>
        /// Rays are tested against those boxes, and a ray that starts inside a box hits it at
        /// distance 0. Unity tests the real shapes and does not report colliders that contain the
        /// ray's origin.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity)
        {
            hit = default;
            bool any = false;
            foreach (var c in Active())
            {
                Bounds b = c.bounds;
                float t0 = 0f, t1 = maxDistance;
                if (Slab(ray.origin.x, ray.direction.x, b.min.x, b.max.x, ref t0, ref t1) && Slab(ray.origin.y, ray.direction.y, b.min.y, b.max.y, ref t0, ref t1)
                    && Slab(ray.origin.z, ray.direction.z, b.min.z, b.max.z, ref t0, ref t1) && (!any || t0 < hit.distance))
                {
                    hit = new RaycastHit { collider = c, distance = t0, point = ray.GetPoint(t0) };
                    any = true;
                }
            }
            return any;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Active().Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
    }
}

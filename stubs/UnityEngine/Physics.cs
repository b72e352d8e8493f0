// Stand-in for UnityEngine's colliders and Physics.Raycast / 2D overlap queries over the colliders present in the scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Raycasts test each enabled collider whose layer is in the mask separately, and in this file
    /// only BoxCollider overrides the hit test. The 2D overlap and touching checks compare
    /// world-space bounds in x and y, not the actual shapes.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
        /// <summary>
        /// Looks for a Rigidbody only on the collider's own object, whereas Unity's hit.rigidbody
        /// is the collider's attached rigidbody, which may sit on a parent.
        /// </summary>
        public Rigidbody rigidbody => collider ? collider.GetComponent<Rigidbody>() : null;
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual bool Hit(Ray ray, out float dist, out Vector3 normal) { dist = 0; normal = Vector3.zero; return false; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Hit(ray, out float d, out var n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = n };
            return true;
        }
    }
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Hit(Ray ray, out float dist, out Vector3 normal)
        {
            var inv = transform.worldToLocalMatrix;
            var lo = inv.MultiplyPoint3x4(ray.origin); var ld = inv.MultiplyVector(ray.direction);
            var local = new Ray(lo, ld);
            normal = Vector3.zero; dist = 0;
            if (!new Bounds(center, size).IntersectRay(local, out float ldist)) return false;
            var p = transform.TransformPoint(local.GetPoint(ldist));
            dist = Vector3.Distance(ray.origin, p);
            // The reported normal is always the reversed ray direction, not the normal of the face
            // that was hit as in Unity.
            normal = -ray.direction;
            return true;
        }
        public override Bounds bounds { get { var b = new Bounds(transform.TransformPoint(center), Vector3.zero); var e = size / 2; foreach (var sx in new[] { -1, 1 }) foreach (var sy in new[] { -1, 1 }) foreach (var sz in new[] { -1, 1 }) b.Encapsulate(transform.TransformPoint(center + new Vector3(e.x * sx, e.y * sy, e.z * sz))); return b; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static IEnumerable<Collider> All(int mask) => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in All(layerMask)) if (c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
    }

    public struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask, useDepth;
        public LayerMask layerMask;
        public float minDepth, maxDepth;
        public bool isFiltering => !useTriggers || useLayerMask || useDepth;
        public ContactFilter2D NoFilter() { useTriggers = true; useLayerMask = false; useDepth = false; return this; }
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        public void ClearLayerMask() => useLayerMask = false;
        public void SetDepth(float min, float max) { minDepth = min; maxDepth = max; useDepth = true; }
        internal bool Passes(Collider2D c)
        {
            if (!useTriggers && c.isTrigger) return false;
            if (useLayerMask && (layerMask.value & (1 << c.gameObject.layer)) == 0) return false;
            float z = c.transform.position.z;
            return !useDepth || (z >= minDepth && z <= maxDepth);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Rect LocalRect => new Rect(offset, Vector2.zero);
        public Bounds bounds
        {
            get
            {
                var r = LocalRect; var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMin)), Vector3.zero);
                b.Encapsulate(m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax))); b.Encapsulate(m.MultiplyPoint3x4(new Vector3(r.xMin, r.yMax))); b.Encapsulate(m.MultiplyPoint3x4(new Vector3(r.xMax, r.yMin)));
                return b;
            }
        }
        internal bool Live => enabled && gameObject.activeInHierarchy;
        public virtual bool OverlapPoint(Vector2 point) => Live && LocalRect.Contains((Vector2)transform.InverseTransformPoint(point));
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int n = 0;
            var me = bounds;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (n >= results.Length) break;
                if (c == this || !c.Live || !contactFilter.Passes(c)) continue;
                var o = c.bounds;
                if (me.min.x <= o.max.x && me.max.x >= o.min.x && me.min.y <= o.max.y && me.max.y >= o.min.y) results[n++] = c;
            }
            return n;
        }
        /// <summary>
        /// Compares only bounds, with no check that either collider is enabled or active. Unity's
        /// IsTouching reports contacts from the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) { var a = bounds; var o = other.bounds; return a.min.x <= o.max.x && a.max.x >= o.min.x && a.min.y <= o.max.y && a.max.y >= o.min.y; }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Rect LocalRect => new Rect(offset - size / 2, size);
    }
}

// Stand-in for the Unity engine API: Physics.Raycast against the axis-aligned boxes of the enabled
// colliders on active objects, triggers included; a ray that starts inside a box does not hit it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            // Always the collider's own transform here, where Unity gives the attached Rigidbody's
            // transform when there is one.
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        internal static IEnumerable<Collider> Colliders()
        {
            return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<Collider>().Where(c => c.enabled && !c.isDestroyed).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            return Raycast(ray.origin, ray.direction, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float enter;
                Vector3 normal;
                if (Intersect(c.bounds, origin, dir, out enter, out normal) && enter <= distance && (!found || enter < hit.distance))
                {
                    found = true;
                    hit = new RaycastHit { collider = c, distance = enter, normal = normal, point = origin + dir * enter };
                }
            }
            return found;
        }

        private static bool Intersect(Bounds box, Vector3 origin, Vector3 dir, out float enter, out Vector3 normal)
        {
            enter = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            Vector3 min = box.min;
            Vector3 max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                float near = Mathf.Min(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    normal = Vector3.zero;
                    float side = d > 0 ? -1f : 1f;
                    normal = axis == 0 ? new Vector3(side, 0, 0) : axis == 1 ? new Vector3(0, side, 0) : new Vector3(0, 0, side);
                }
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            }
            enter = tMin;
            return tMin <= tMax && tMin >= 0f;
        }
    }
}

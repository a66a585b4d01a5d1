// Stand-in for the Unity engine API: CharacterController, an axis-aligned box that Move slides
// axis by axis, stopping at solid colliders, and that reports hits and trigger contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Vector3 moveDirection;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class Collision
    {
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f;
        public float radius = 0.5f;

        public CollisionFlags collisionFlags { get; private set; }

        public bool isGrounded
        {
            get { return (collisionFlags & CollisionFlags.Below) != 0; }
        }

        public override Bounds bounds
        {
            get { return WorldBox(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }

        /// <summary>
        /// Climbs no steps or slopes: nothing stands for stepOffset, slopeLimit or skinWidth, so
        /// any ledge rising above the feet stops sideways motion, where Unity would step up a low
        /// one.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return CollisionFlags.None;
            }
            HashSet<GameObject> own = new HashSet<GameObject>(transform.Subtree().Select(t => t.gameObject));
            List<Collider> others = Physics.Colliders().Where(c => !own.Contains(c.gameObject)).ToList();
            // Other character controllers never block this one here; in Unity they collide.
            List<Collider> solids = others.Where(c => !c.isTrigger && !(c is CharacterController)).ToList();
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            CollisionFlags flags = CollisionFlags.None;
            for (int axis = 0; axis < 3; axis++)
            {
                float delta = axis == 0 ? motion.x : axis == 1 ? motion.y : motion.z;
                if (delta == 0f)
                {
                    continue;
                }
                Bounds box = bounds;
                float allowed = delta;
                Collider blocker = null;
                foreach (Collider solid in solids)
                {
                    Bounds other = solid.bounds;
                    if (!OverlapOutside(box, other, axis))
                    {
                        continue;
                    }
                    float gap = delta > 0 ? Get(other.min, axis) - Get(box.max, axis) : Get(other.max, axis) - Get(box.min, axis);
                    if (delta > 0 ? (gap >= -1e-4f && gap < allowed) : (gap <= 1e-4f && gap > allowed))
                    {
                        allowed = delta > 0 ? Mathf.Max(gap, 0f) : Mathf.Min(gap, 0f);
                        blocker = solid;
                    }
                }
                Vector3 step = axis == 0 ? new Vector3(allowed, 0, 0) : axis == 1 ? new Vector3(0, allowed, 0) : new Vector3(0, 0, allowed);
                transform.position += step;
                if (blocker != null)
                {
                    flags |= axis != 1 ? CollisionFlags.Sides : delta < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                    Vector3 normal = -Set(Vector3.zero, axis, Mathf.Sign(delta));
                    // The point is the centre of this box's face toward the blocker, not the
                    // contact point Unity reports.
                    hits.Add(new ControllerColliderHit { controller = this, collider = blocker, normal = normal, moveDirection = motion.normalized, point = bounds.center - Vector3.Scale(normal, bounds.extents) });
                }
            }
            collisionFlags = flags;
            foreach (ControllerColliderHit hit in hits)
            {
                Host.Message(gameObject, "OnControllerColliderHit", hit);
            }
            // Triggers are checked only inside Move, so a controller that stops moving gets no
            // further Stay or Exit messages, unlike Unity, which checks every physics step.
            UpdateTriggers(others.Where(c => c.isTrigger));
            return flags;
        }

        private void UpdateTriggers(IEnumerable<Collider> triggers)
        {
            Bounds box = bounds;
            List<Collider> now = triggers.Where(t => t.bounds.Intersects(box)).ToList();
            foreach (Collider gone in touching.Where(t => !now.Contains(t)).ToList())
            {
                touching.Remove(gone);
                Contact(gone, "OnTriggerExit");
            }
            foreach (Collider t in now)
            {
                Contact(t, touching.Add(t) ? "OnTriggerEnter" : "OnTriggerStay");
            }
        }

        private void Contact(Collider trigger, string message)
        {
            Host.Message(gameObject, message, trigger);
            if (trigger.gameObject.activeInHierarchy)
            {
                Host.Message(trigger.gameObject, message, this);
            }
        }

        private static bool OverlapOutside(Bounds a, Bounds b, int axis)
        {
            const float skin = 1e-4f;
            for (int other = 0; other < 3; other++)
            {
                if (other != axis && !(Get(a.min, other) < Get(b.max, other) - skin && Get(a.max, other) > Get(b.min, other) + skin))
                {
                    return false;
                }
            }
            return true;
        }

        private static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        private static Vector3 Set(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }
    }
}

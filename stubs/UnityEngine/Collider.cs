// Stand-in for the Unity engine API: Collider and BoxCollider, axis-aligned boxes (rotation
// ignored, scale kept).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        private bool enabledFlag = true;
        internal readonly HashSet<Collider> touching = new HashSet<Collider>();

        public bool isTrigger;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                enabledFlag = value;
                if (!value)
                {
                    touching.Clear();
                }
            }
        }

        public abstract Bounds bounds { get; }

        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 absScale = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            return new Bounds(transform.position + Vector3.Scale(scale, center), Vector3.Scale(absScale, size));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return WorldBox(center, size); }
        }
    }
}

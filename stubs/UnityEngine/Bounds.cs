// Stand-in for the Unity engine API: Bounds, an axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents
        {
            get { return size * 0.5f; }
        }

        public Vector3 min
        {
            get { return center - extents; }
        }

        public Vector3 max
        {
            get { return center + extents; }
        }

        /// <summary>
        /// Boxes that only touch, or overlap by under 1e-4, don't intersect here; Unity counts
        /// touching boxes.
        /// </summary>
        public bool Intersects(Bounds other)
        {
            const float skin = 1e-4f;
            return min.x < other.max.x - skin && max.x > other.min.x + skin
                && min.y < other.max.y - skin && max.y > other.min.y + skin
                && min.z < other.max.z - skin && max.z > other.min.z + skin;
        }
    }
}

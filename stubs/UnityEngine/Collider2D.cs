// Stand-in for the Unity engine API: Collider2D and BoxCollider2D, axis-aligned rectangles in x
// and y (rotation ignored, scale kept).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset = Vector2.zero;
        public Vector2 size = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + Vector3.Scale(scale, offset);
            float halfX = Mathf.Abs(size.x * scale.x) * 0.5f;
            float halfY = Mathf.Abs(size.y * scale.y) * 0.5f;
            return Mathf.Abs(point.x - center.x) <= halfX && Mathf.Abs(point.y - center.y) <= halfY;
        }
    }
}

// Stand-in for the Unity engine API: Camera and AudioListener. Camera.main is the first enabled
// camera tagged "MainCamera"; screen points map orthographically with orthographicSize and the
// screen's aspect. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>
        /// Only a getter from the full screen size; Unity's aspect can also be set and follows the
        /// camera's viewport rect.
        /// </summary>
        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
            return transform.position + transform.right * x + transform.up * y + transform.forward * position.z;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }

        internal GameObject ObjectUnderScreenPoint(Vector3 position)
        {
            RaycastHit hit;
            if (Physics.Raycast(ScreenPointToRay(position), out hit, Mathf.Infinity))
            {
                return hit.collider.gameObject;
            }
            Vector3 world = ScreenToWorldPoint(position);
            Collider2D under = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.OverlapPoint(new Vector2(world.x, world.y)));
            return under == null ? null : under.gameObject;
        }
    }

    public class AudioListener : Behaviour
    {
    }
}

// Stand-in for the Unity engine API: renderers, materials, textures, meshes, Projector, TextMesh,
// GUIText and ParticleSystem. They hold values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material materialInstance;

        public int sortingLayerID;
        public int sortingOrder;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                // The first access with nothing set makes a blank Material here, where Unity
                // copies the renderer's shared material.
                if (materialInstance == null)
                {
                    materialInstance = new Material();
                }
                return materialInstance;
            }
            set { materialInstance = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture;

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Plain arrays here, so editing one in place changes the mesh, where Unity's vertices and
        /// normals getters return copies.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];

        public int vertexCount
        {
            get { return vertices.Length; }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Projector : Behaviour
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

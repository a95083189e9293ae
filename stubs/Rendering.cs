// Stand-in for the Unity engine, not the engine: cameras, textures, materials and renderers.
// Nothing is drawn; a camera's render only creates its target texture.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class RenderTexture : Texture
    {
        private bool m_created;
        public int depth;
        public bool autoGenerateMips;
        public bool useMipMap;
        public int antiAliasing = 1;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public bool IsCreated()
        {
            return m_created;
        }

        public bool Create()
        {
            m_created = true;
            return true;
        }

        public void Release()
        {
            m_created = false;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
        /// <summary>
        /// mainTexture is a separate field here, unlinked from SetTexture and GetTexture; in Unity
        /// it is the material's main texture property.
        /// </summary>
        public Texture mainTexture;

        public void SetTexture(string propertyName, Texture texture)
        {
            m_textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture texture;
            m_textures.TryGetValue(propertyName, out texture);
            return texture;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            m_scales[propertyName] = scale;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_enabled = true;
        private Material m_material;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>
        /// A missing material becomes a new empty one; Unity instead gives an instance copied from
        /// the shared material.
        /// </summary>
        public Material material
        {
            get { return m_material ?? (m_material = new Material()); }
            set { m_material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        public void Render()
        {
            if (targetTexture != null && !targetTexture.IsCreated()) targetTexture.Create();
        }
    }
}

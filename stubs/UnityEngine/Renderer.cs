// Stand-in of the Unity engine (not the engine): Renderer and SpriteRenderer, plain drawing settings (nothing is drawn).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        Material m_Instance;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                // A new array each time: a copy made by Instantiate shares the old one.
                Material[] m = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                m[0] = value;
                m_Materials = m;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>This renderer's own copy of its first material, made on first use as the engine does.</summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (!ReferenceEquals(shared, null) && !ReferenceEquals(shared, m_Instance))
                {
                    m_Instance = new Material(shared);
                    m_Instance.name = shared.name + " (Instance)";
                    sharedMaterial = m_Instance;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

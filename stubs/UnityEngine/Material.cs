// Stand-in of the Unity engine (not the engine): Material, MaterialPropertyBlock and Shader, plain property stores (no rendering).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props;

        public Material(Shader shader) { this.shader = shader; m_Props = new Dictionary<string, object>(); }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }
        internal Material() { m_Props = new Dictionary<string, object>(); }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// _MainTex always counts, and any other name only after it has been set on this material;
        /// Unity answers from the properties the shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) { return propertyName == "_MainTex" || m_Props.ContainsKey(propertyName); }
        public Texture GetTexture(string name) { object v; return m_Props.TryGetValue(name, out v) ? v as Texture : null; }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly HashSet<string> s_Keywords = new HashSet<string>();

        Shader() { }

        /// <summary>The shader of that name (one plain shader object per name; no shader code exists here).</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }

        /// <summary>
        /// The keyword is only added to a set; unlike Unity, nothing about shading or materials
        /// changes.
        /// </summary>
        public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
    }
}

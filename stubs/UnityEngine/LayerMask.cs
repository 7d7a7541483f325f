// Stand-in of the Unity engine (not the engine): LayerMask over a plain layer table (the engine's built-in layers, then the names src asks for).
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Only slots 0 to 18 exist here; Unity reads up to 32 layers from the project's settings.
        /// </summary>
        static readonly string[] s_Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "NGUI", "Actor", "Ground", "MainCityGround", "HitCollider", "HitCollider1", "HurtCollider",
            "EnemyAttackCollider", "EnemyAttackCollider1", "EnemyHurtCollider", "Ghost"
        };

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return System.Array.IndexOf(s_Layers, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}

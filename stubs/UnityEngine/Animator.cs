// Stand-in of the Unity engine (not the engine): Animator and its controller and clip types, plain state (no clips play).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal float m_Time;

        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public float normalizedTime { get { return m_Time; } }
    }

    public class AnimationClip : Object
    {
        internal AnimationClip() { }
        public float length { get; internal set; }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> m_Clips = new List<AnimationClip>();
        internal RuntimeAnimatorController() { }
        public virtual AnimationClip[] animationClips { get { return m_Clips.ToArray(); } }
    }

    /// <summary>Replaces clips of a controller by the name of the original clip.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<AnimationClip, AnimationClip> m_Overrides = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public override AnimationClip[] animationClips
        {
            get
            {
                AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
                for (int i = 0; i < clips.Length; i++)
                {
                    AnimationClip o;
                    if (m_Overrides.TryGetValue(clips[i], out o) && o != null) clips[i] = o;
                }
                return clips;
            }
        }

        public AnimationClip this[string name]
        {
            get { AnimationClip orig = Original(name); AnimationClip o; return orig != null && m_Overrides.TryGetValue(orig, out o) ? o : null; }
            set { AnimationClip orig = Original(name); if (orig != null) m_Overrides[orig] = value; }
        }

        AnimationClip Original(string name)
        {
            if (runtimeAnimatorController == null) return null;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
                if (c != null && c.name == name) return c;
            return null;
        }

        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            if (runtimeAnimatorController == null) return;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
            {
                AnimationClip o;
                m_Overrides.TryGetValue(c, out o);
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, o));
            }
        }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (KeyValuePair<AnimationClip, AnimationClip> kv in overrides)
                if (kv.Key != null) m_Overrides[kv.Key] = kv.Value;
        }
    }

    /// <summary>Keeps the state last played; nothing is animated and no script reads the parameters back. The state's
    /// normalizedTime advances with the loop by its length (from the prefab's states, 1 s when not given).</summary>
    public class Animator : Behaviour
    {
        [System.Serializable]
        internal class StateLength { public string name; public float length; }

        [SerializeField] StateLength[] m_States;
        AnimatorStateInfo m_State;
        float m_PlayedAt, m_Length;
        bool m_Playing;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        /// <summary>CRC-32 of the UTF-8 name.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = m_State;
            if (m_Playing) info.m_Time += (Now - m_PlayedAt) * speed / m_Length;
            return info;
        }

        float Now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

        void Played(float normalizedTime)
        {
            m_State.m_Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_PlayedAt = Now;
            m_Playing = true;
            m_Length = 1f;
            if (m_States != null)
                foreach (StateLength s in m_States)
                    if (s.length > 0f && (StringToHash(s.name) == m_State.m_FullPath || StringToHash("Base Layer." + s.name) == m_State.m_FullPath)) m_Length = s.length;
        }
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State.m_FullPath = StringToHash(stateName.IndexOf('.') >= 0 ? stateName : "Base Layer." + stateName);
            Played(normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_State.m_FullPath = stateNameHash;
            Played(normalizedTime);
        }

        public void SetBool(int id, bool value) { }
        public void SetInteger(int id, int value) { }
        public void SetTrigger(string name) { }

        public void Update(float deltaTime) { }
    }
}

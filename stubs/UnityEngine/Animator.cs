// Stand-in of the Unity engine (not the engine): Animator and its controller and clip types. No clip plays: the state
// machine of the prefab's Animator data runs (states last their length, transitions follow parameters and exit times, clip
// events go to the object's scripts at their times).
//
// The Animator's data in a prefab (README "Prefab files"):
//   { "$type": "Animator",
//     "m_Parameters": [ { "name": "run", "type": "Bool" }, { "name": "attack", "type": "Trigger" }, { "name": "skill", "type": "Int", "value": 0 } ],
//     "m_DefaultState": "stand",
//     "m_AnyStateTransitions": [ { "to": "hurt", "conditions": [ "hurt If" ] } ],
//     "m_States": [ { "name": "stand", "length": 1, "loop": true,
//         "events": [ { "time": 0.2, "function": "AddAttackInstance", "string": "attack1", "int": 0, "float": 0 } ],
//         "transitions": [ { "to": "run", "conditions": [ "run If" ] }, { "to": "stand", "exitTime": 1 } ] } ] }
// - a parameter is Bool, Trigger, Int or Float, with its default "value" (0/false when left out);
// - a state's "name" is the path the code hashes without the layer: "stand" is "Base Layer.stand", a sub-state machine's
//   state is "Attack.attack1"; it lasts "length" seconds (1 when left out), over which normalizedTime goes from 0 to 1 (and
//   on: a looping state counts its loops); the default state is m_DefaultState, else the first;
// - an event's "time" is in seconds; it calls the method "function" on every script of the animator's object (also
//   private ones), with its string, int or float as the method takes it (or nothing); a looping state's events come
//   again each loop;
// - a condition is "PARAM If|IfNot|Greater N|Less N|Equals N|NotEqual N"; a transition with "exitTime" also waits until
//   normalizedTime reaches it (a looping state's exitTime below 1: in each loop); the any-state transitions are tried
//   first, then the state's own in order, one a frame; a trigger is consumed by the transition it fires; transitions are
//   instant (IsInTransition is false).
// An Animator with states has as runtimeAnimatorController an AnimatorOverrideController over the controller they make
// (as the game's actors have). Each frame after Update (the loop's Animate) an active, enabled animator takes its
// transition, advances by deltaTime (unscaled with UnscaledTime) times speed, sends the events passed and then
// OnAnimatorMove to its object's scripts (no root motion: no clips). On activation it starts again from its default state
// with its parameters' defaults. Play of a state the data lacks plays it as a plain 1 s state.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal float m_Time;

        public int fullPathHash { get { return m_FullPath; } }
        /// <summary>As Unity's legacy nameHash: the full path's hash.</summary>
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

    /// <summary>Runs the state machine of its prefab data (see the top of this file).</summary>
    public class Animator : Behaviour
    {
        [Serializable] internal class ParameterData { public string name; public string type; public string value; }
        [Serializable] internal class TransitionData { public string to; public string[] conditions; public float exitTime = -1f; }
        [Serializable] internal class EventData { public float time; public string function; public string @string; public int @int; public float @float; }
        [Serializable] internal class StateData { public string name; public float length; public bool loop; public EventData[] events; public TransitionData[] transitions; }

        sealed class Parameter { public bool trigger; public float value; }

        [SerializeField] ParameterData[] m_Parameters;
        [SerializeField] string m_DefaultState;
        [SerializeField] TransitionData[] m_AnyStateTransitions;
        [SerializeField] StateData[] m_States;
        RuntimeAnimatorController m_Controller;

        [NonSerialized] Dictionary<int, Parameter> m_Values;
        [NonSerialized] StateData m_Current;
        [NonSerialized] int m_FullPath, m_Entered;
        [NonSerialized] float m_Time;
        [NonSerialized] bool m_Started, m_Playing, m_Fresh;

        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (m_Controller == null && m_States != null && m_States.Length > 0)
                    m_Controller = new AnimatorOverrideController { name = name, runtimeAnimatorController = new RuntimeAnimatorController { name = name } };
                return m_Controller;
            }
            set { m_Controller = value; }
        }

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

        static int FullHash(string name) { return StringToHash(name.IndexOf('.') >= 0 ? name : "Base Layer." + name); }

        static int ShortHash(string name) { return StringToHash(name.Substring(name.LastIndexOf('.') + 1)); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Begin();
            AnimatorStateInfo info;
            info.m_FullPath = m_FullPath;
            info.m_Time = m_Time;
            return info;
        }

        public bool IsInTransition(int layerIndex) { return false; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Set(id, value ? 1f : 0f, false); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value, false); }
        public void SetTrigger(string name) { Set(StringToHash(name), 1f, true); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            StateData s = Find(StringToHash(stateName)) ?? Find(FullHash(stateName));
            Play(s != null ? FullHash(s.name) : FullHash(stateName), layer, normalizedTime);
        }

        /// <summary>The state by its full path's or its name's hash; from its start, or the given time (at once, no fade).</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Begin();
            StateData s = Find(stateNameHash);
            int hash = s != null ? FullHash(s.name) : stateNameHash;
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = hash == m_FullPath ? m_Time : 0f;
            Enter(s, hash, normalizedTime);
        }

        /// <summary>Evaluates the animator now by deltaTime seconds (transition, time, events, OnAnimatorMove).</summary>
        public void Update(float deltaTime) { Step(deltaTime); }

        Dictionary<int, Parameter> Values
        {
            get
            {
                if (m_Values != null) return m_Values;
                m_Values = new Dictionary<int, Parameter>();
                if (m_Parameters != null)
                    foreach (ParameterData p in m_Parameters)
                    {
                        float v = 0f;
                        bool b;
                        if (!string.IsNullOrEmpty(p.value) && !bool.TryParse(p.value, out b)) v = float.Parse(p.value, System.Globalization.CultureInfo.InvariantCulture);
                        else if (!string.IsNullOrEmpty(p.value)) v = bool.Parse(p.value) ? 1f : 0f;
                        m_Values[StringToHash(p.name)] = new Parameter { trigger = p.type == "Trigger", value = v };
                    }
                return m_Values;
            }
        }

        void Set(int id, float value, bool trigger)
        {
            Parameter p;
            if (!Values.TryGetValue(id, out p)) Values[id] = p = new Parameter { trigger = trigger };
            p.value = value;
        }

        float Value(string name)
        {
            Parameter p;
            return Values.TryGetValue(StringToHash(name), out p) ? p.value : 0f;
        }

        StateData Find(int hash)
        {
            if (m_States != null)
            {
                foreach (StateData s in m_States) if (FullHash(s.name) == hash) return s;
                foreach (StateData s in m_States) if (ShortHash(s.name) == hash) return s;
            }
            return null;
        }

        /// <summary>The default state, on the first use.</summary>
        void Begin()
        {
            if (m_Started) return;
            m_Started = true;
            string first = !string.IsNullOrEmpty(m_DefaultState) ? m_DefaultState : m_States != null && m_States.Length > 0 ? m_States[0].name : null;
            if (first != null) Enter(Find(FullHash(first)), FullHash(first), 0f);
            else { m_Current = null; m_FullPath = 0; m_Time = 0f; m_Playing = false; }
        }

        /// <summary>Called by the loop when the animator's object becomes active: it starts again from its default state, with
        /// its parameters' defaults.</summary>
        internal void Rebind()
        {
            m_Values = null;
            m_Started = false;
            Begin();
        }

        void Enter(StateData state, int hash, float time)
        {
            m_Current = state;
            m_FullPath = hash;
            m_Time = time;
            m_Playing = m_Fresh = true;
            m_Entered++;
        }

        float Length { get { return m_Current != null && m_Current.length > 0f ? m_Current.length : 1f; } }

        /// <summary>One animator update: the transition, then the time with its events, then OnAnimatorMove.</summary>
        internal void Step(float deltaTime)
        {
            Begin();
            if (!Transition(m_AnyStateTransitions) && m_Current != null) Transition(m_Current.transitions);
            if (m_Playing)
            {
                float prev = m_Time;
                bool fresh = m_Fresh;
                m_Time += deltaTime * speed / Length;
                if (m_Time > prev || fresh)
                {
                    // Events at the entry time go once (an event may enter another state, which is fresh again).
                    m_Fresh = false;
                    SendEvents(prev, m_Time, fresh);
                }
            }
            foreach (Component c in gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Enabled && mb.m_EnableCalled && !mb.m_Destroyed) Messages.Call(mb, "OnAnimatorMove");
        }

        bool Transition(TransitionData[] transitions)
        {
            if (transitions == null) return false;
            foreach (TransitionData t in transitions)
            {
                bool conditions = t.conditions != null && t.conditions.Length > 0;
                if (t.exitTime < 0f && !conditions) continue;
                if (t.exitTime >= 0f && !(m_Current != null && m_Current.loop && t.exitTime < 1f ? m_Time - Mathf.Floor(m_Time) >= t.exitTime : m_Time >= t.exitTime)) continue;
                if (conditions && !Array.TrueForAll(t.conditions, Holds)) continue;
                if (conditions)
                    foreach (string c in t.conditions)
                    {
                        Parameter p;
                        if (Values.TryGetValue(StringToHash(c.Split(' ')[0]), out p) && p.trigger) p.value = 0f;
                    }
                Enter(Find(FullHash(t.to)), FullHash(t.to), 0f);
                return true;
            }
            return false;
        }

        bool Holds(string condition)
        {
            string[] p = condition.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float v = Value(p[0]);
            float n = p.Length > 2 ? float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : 0f;
            switch (p[1])
            {
                case "If": return v != 0f;
                case "IfNot": return v == 0f;
                case "Greater": return v > n;
                case "Less": return v < n;
                case "Equals": return v == n;
                case "NotEqual": return v != n;
            }
            return false;
        }

        /// <summary>The events whose time (normalized, each loop for a looping state) lies in (prev, cur], or at prev on entry.</summary>
        void SendEvents(float prev, float cur, bool fresh)
        {
            if (m_Current == null || m_Current.events == null) return;
            StateData state = m_Current;
            int entered = m_Entered;
            int last = state.loop ? (int)Mathf.Floor(cur) : 0;
            for (int k = state.loop ? (int)Mathf.Floor(prev) : 0; k <= last; k++)
                foreach (EventData e in state.events)
                {
                    float t = k + e.time / Length;
                    if ((t > prev || (fresh && t == prev)) && t <= cur) SendEvent(e);
                    // An event that changed the state ends the old state's events.
                    if (m_Entered != entered) return;
                }
        }

        /// <summary>As Unity's animation events: the method on every script of the object, with the parameter it takes.</summary>
        void SendEvent(EventData e)
        {
            bool received = false;
            foreach (Component c in gameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken) continue;
                Type type = mb.GetType();
                MethodInfo m;
                object[] args = null;
                if ((m = Messages.Find(type, e.function, typeof(string))) != null) args = new object[] { e.@string };
                else if ((m = Messages.Find(type, e.function, typeof(int))) != null) args = new object[] { e.@int };
                else if ((m = Messages.Find(type, e.function, typeof(float))) != null) args = new object[] { e.@float };
                else if ((m = Messages.Find(type, e.function, null)) == null) continue;
                received = true;
                Messages.Invoke(mb, m, args);
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.function + "' on animator " + name + " has no receiver!");
        }
    }
}

// Stand-in of the Unity engine (not the engine): GameObject (components, activation, tags, lookup by name and tag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        readonly Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        /// <summary>The root of a loaded prefab: an asset, never awake nor found, that Instantiate copies.</summary>
        internal bool m_Asset;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(typeof(Transform), name) { }
        internal GameObject(Type transformType, string name)
        {
            this.name = name;
            m_Transform = (Transform)Activator.CreateInstance(transformType, true);
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            PlayerLoop.s_GameObjects.Add(this);
            m_Destroyed = PlayerLoop.s_TearingDown;
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here, whereas Unity rejects a layer outside 0 to 31 with an error;
        /// Physics.Raycast shifts 1 by this value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here, whereas Unity refuses a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return Active(true); } }

        /// <summary>Active up the hierarchy; a prefab asset counts as inactive unless asked about its own tree (GetComponentsInChildren).</summary>
        internal bool Active(bool assetInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (!t.m_GameObject.m_ActiveSelf || (assetInactive && t.m_GameObject.m_Asset)) return false;
            return !m_Destroyed;
        }

        /// <summary>Turns the object on or off; OnEnable/OnDisable run down the part of the hierarchy whose state changes.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) PlayerLoop.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponentInternal(typeof(T), true); }

        /// <summary>
        /// DisallowMultipleComponent is not checked here, so a second copy of such a component is
        /// added, where Unity refuses it.
        /// </summary>
        internal Component AddComponentInternal(Type type, bool wake)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
                return null;
            }
            if (wake)
                foreach (System.Reflection.CustomAttributeData a in type.GetCustomAttributesData())
                    if (a.AttributeType.Name == "RequireComponent")
                        foreach (System.Reflection.CustomAttributeTypedArgument arg in a.ConstructorArguments)
                            if (arg.Value is Type req && !req.IsAbstract && !m_Components.Exists(x => req.IsInstanceOfType(x) && !x.m_Destroyed)) AddComponentInternal(req, true);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            c.m_Destroyed = m_Destroyed;
            m_Components.Add(c);
            PlayerLoop.Register(c);
            if (c is MonoBehaviour mb)
            {
                PlayerLoop.s_Behaviours.Add(mb);
                if (wake && !m_Destroyed) mb.Wake();
            }
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public T[] GetComponents<T>() { List<T> list = new List<T>(); foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t); return list.ToArray(); }
        public Component[] GetComponents(Type type) { return Array.FindAll(GetComponents<Component>(), type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() { List<T> list = new List<T>(); Collect(m_Transform, false, list, true); return list.Count > 0 ? list[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> list = new List<T>(); Collect(m_Transform, includeInactive, list, false); return list.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); Collect(m_Transform, false, results, false); }

        static bool Collect<T>(Transform t, bool includeInactive, List<T> results, bool firstOnly)
        {
            GameObject go = t.m_GameObject;
            if (!includeInactive && !go.Active(false)) return false;
            foreach (Component c in go.m_Components)
                if (c is T x && !c.m_Destroyed) { results.Add(x); if (firstOnly) return true; }
            foreach (Transform child in t.m_Children.ToArray())
                if (Collect(child, includeInactive, results, firstOnly) && firstOnly) return true;
            return false;
        }

        public void SendMessage(string methodName, SendMessageOptions options) { Messages.SendToObject(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.SendToObject(this, methodName, value, true, options); }

        /// <summary>An active object by name, or by path from a root ("Root/Child").</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in PlayerLoop.s_GameObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (parts.Length == 1) { if (go.name == name) return go; continue; }
                Transform t = go.m_Transform;
                int i = parts.Length - 1;
                for (; i >= 0 && parts[i] != ""; i--) { if (t == null || t.m_GameObject.name != parts[i]) break; t = t.m_Parent; }
                if (i < 0 || (i == 0 && parts[0] == "" && t == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag simply gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.s_GameObjects) if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }
}

// Stand-in of the Unity engine (not the engine): Object (null-when-destroyed equality, Destroy, Instantiate, Find) and HideFlags.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_NextId;
        int m_InstanceID = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
        public HideFlags hideFlags { get; set; }

        public override int GetHashCode() { return m_InstanceID; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override string ToString() { return Alive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }
        public static implicit operator bool(Object exists) { return Alive(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool xl = Alive(x), yl = Alive(y);
            if (!xl || !yl) return xl == yl;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }

        /// <summary>Removes the object at the end of this frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            PlayerLoop.DestroyLater(obj);
        }
        /// <summary>
        /// allowDestroyingAssets is ignored here, so prefab assets are destroyed too, while Unity
        /// refuses to destroy assets unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (Alive(obj) && !(obj is Transform)) PlayerLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go)) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, new Placement(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
        /// <summary>A copy under parent, keeping the original's local placement.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, new Placement(position, rotation)); }

        internal sealed class Placement
        {
            public readonly Vector3 position; public readonly Quaternion rotation;
            public Placement(Vector3 p, Quaternion r) { position = p; rotation = r; }
        }

        static Object Clone(Object original, Transform parent, Placement placement)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // MemberwiseClone is shallow, so reference fields are shared; a cloned Material
                // shares its property dictionary with the original, unlike Unity, whose copy is
                // independent.
                Object copy = (Object)original.MemberwiseCloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = ObjectCloner.CloneHierarchy(source, parent, placement);
            if (original is GameObject) return clone;
            int index = source.m_Components.IndexOf((Component)original);
            return clone.m_Components[index];
        }

        internal object MemberwiseCloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.ResetIdentity();
            return copy;
        }
        void ResetIdentity() { m_InstanceID = ++s_NextId; m_Destroyed = false; m_DestroyPending = false; }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in PlayerLoop.FindAll(type, true)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return PlayerLoop.FindAll(typeof(T), false).ConvertAll(o => (T)o).ToArray(); }
    }
}

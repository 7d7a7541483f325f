// Stand-in of the Unity engine (not the engine): how Instantiate copies a GameObject hierarchy and its components' serialized fields.
#pragma warning disable SYSLIB0050 // the serializable flags are what Unity reads too
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Copies the hierarchy, then the fields (references inside the copy point to the copies), places it, then wakes it.</summary>
        internal static GameObject CloneHierarchy(GameObject source, Transform parent, Object.Placement placement)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyObjects(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Transform t = root.transform, st = source.transform;
            if (placement != null)
            {
                t.Attach(parent);
                t.position = placement.position;
                t.rotation = placement.rotation;
            }
            else if (parent != null) t.Attach(parent);
            else
            {
                t.Attach(parent);
                t.position = st.position;
                t.rotation = st.rotation;
            }
            if (root.activeInHierarchy) PlayerLoop.ActivationChanged(root, true);
            return root;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.transform.GetType(), source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            go.transform.CopyPlacement(source.transform);
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = go.AddComponentInternal(c.GetType(), false);
            foreach (Transform child in source.transform.m_Children)
                CopyObjects(child.m_GameObject, map).transform.Attach(go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    // An engine component's run-time state ([NonSerialized]) is its own, as in Unity: not copied.
                    if (engineType) { if (!f.IsNotSerialized) f.SetValue(to, Remap(f.GetValue(from), map)); continue; }
                    if (!IsSerializedField(f)) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, 0, out object value)) f.SetValue(to, value);
                }
        }

        /// <summary>Unity's rule: public or [SerializeField], not static, readonly, const or [NonSerialized].</summary>
        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
        }

        /// <summary>The copy of a serialized value, or false when Unity would not serialize the type (the field keeps the new object's value).</summary>
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                copy = !Object.Alive(o) ? null : map.TryGetValue(o, out Object c) ? c : o;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (depth > 7) return false;
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                if (type.GetArrayRank() != 1 || !Serializable(et)) return false;
                if (value == null) return true;
                Array src = (Array)value, dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++) if (TryCopy(src.GetValue(i), et, map, depth + 1, out object e)) dst.SetValue(e, i);
                copy = dst;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                if (!Serializable(et)) return false;
                if (value == null) return true;
                IList dst = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) dst.Add(TryCopy(item, et, map, depth + 1, out object e) ? e : null);
                copy = dst;
                return true;
            }
            if (!Serializable(type)) return false;
            if (value == null) return true;
            if (type.Assembly == typeof(Object).Assembly)
            {
                // Engine values (vectors, curves...) are copied as they are; an event's runtime listeners are not serialized.
                if (value is Events.UnityEventBase) copy = Activator.CreateInstance(value.GetType(), true);
                return true;
            }
            object dstObj = type.IsValueType ? RuntimeHelpers.GetObjectValue(value)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (IsSerializedField(f) && TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, out object fv)) f.SetValue(dstObj, fv);
            copy = dstObj;
            return true;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == typeof(object).Assembly) return false;
            if (t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t)) return true;
            // Any generic type is refused here, while Unity also serializes a field of a closed
            // generic [Serializable] type.
            if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }
    }
}

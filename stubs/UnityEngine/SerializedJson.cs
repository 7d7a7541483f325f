// Stand-in of the Unity engine (not the engine): Unity's serialized-field rules, used to fill assets from JSON files.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Fills an object from JSON the way Unity deserializes an asset: public and [SerializeField] instance fields
    /// (not readonly, const or [NonSerialized]) of the class and its bases, typed as a primitive, enum, string,
    /// a [Serializable] non-generic class or struct (nested up to 7 levels), or a T[] / List&lt;T&gt; of those.
    /// Fields the file lacks keep their initial value, except that, as in Unity, no serialized string, array,
    /// list or class is left null. References to engine objects come from a file only through a resolver (a
    /// prefab's, given the reference text and the field's type); without one they are left alone.
    /// Then OnAfterDeserialize is called on every ISerializationCallbackReceiver, innermost first.
    /// </summary>
    internal static class SerializedJson
    {
        const int MaxDepth = 7;
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        [ThreadStatic] static Func<string, Type, Object> s_resolve;

        internal static void Fill(object target, string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, Options))
                FillObject(target, doc.RootElement, 0);
        }

        internal static void Fill(object target, JsonElement json, Func<string, Type, Object> resolve)
        {
            // A reference to another prefab loads it (and fills it) in the middle of this fill: keep this resolver.
            Func<string, Type, Object> outer = s_resolve;
            s_resolve = resolve;
            try { FillObject(target, json, 0); }
            finally { s_resolve = outer; }
        }

        internal static FieldInfo[] Fields(Type type)
        {
            return s_fields.GetOrAdd(type, t =>
            {
                var list = new List<FieldInfo>();
                for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType) && !IsObjectBase(b); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                            list.Add(f);
                return list.ToArray();
            });
        }

        static bool IsObjectBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool IsSerializable(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            return IsLeaf(t) || typeof(Object).IsAssignableFrom(t) || IsComposite(t);
        }

        static bool IsLeaf(Type t) { return (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t.IsEnum || t == typeof(string); }

        static bool IsComposite(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsArray || t.IsPointer || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static void FillObject(object target, JsonElement json, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object value = f.GetValue(target);
                JsonElement v;
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(f.Name, out v)) value = Read(f.FieldType, v, value, depth + 1);
                else if (value == null) value = Empty(f.FieldType, depth + 1);
                f.SetValue(target, value);
            }
            var receiver = target as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
        }

        /// <summary>What Unity holds for a serialized field with no data: "", an empty array or list, a new object.</summary>
        static object Empty(Type t, int depth)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ElementType(t) != null) return Activator.CreateInstance(t);
            if (!IsComposite(t) || depth > MaxDepth) return null;
            object obj = New(t);
            FillObject(obj, default(JsonElement), depth);
            return obj;
        }

        static object Read(Type t, JsonElement v, object current, int depth)
        {
            if (v.ValueKind == JsonValueKind.Null) return typeof(Object).IsAssignableFrom(t) ? null : current ?? Empty(t, depth);
            if (typeof(Object).IsAssignableFrom(t) && s_resolve != null && v.ValueKind == JsonValueKind.String) return s_resolve(v.GetString(), t);
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (t == typeof(char)) return v.ValueKind == JsonValueKind.String ? v.GetString()[0] : (char)v.GetUInt16();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
            {
                if (v.ValueKind == JsonValueKind.String) return Convert.ChangeType(v.GetString(), t, CultureInfo.InvariantCulture);
                long l; ulong u;
                if (t != typeof(float) && t != typeof(double) && v.TryGetInt64(out l)) return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                if (t != typeof(float) && t != typeof(double) && v.TryGetUInt64(out u)) return Convert.ChangeType(u, t, CultureInfo.InvariantCulture);
                return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            Type e = ElementType(t);
            if (e != null)
            {
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array)
                    foreach (JsonElement item in v.EnumerateArray()) items.Add(Read(e, item, null, depth + 1));
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (!IsComposite(t) || v.ValueKind != JsonValueKind.Object) return current;
            object obj = current ?? New(t);
            FillObject(obj, v, depth);
            return obj;
        }
    }
}

// Stand-in of the Unity engine (not the engine): how the engine finds and calls script messages by name (reflection, any access, inherited).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, Type), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The method named so on the type or its bases: with no parameter (argType null), or one parameter taking argType.</summary>
        internal static MethodInfo Find(Type type, string name, Type argType)
        {
            var key = (type, name, argType);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (argType == null ? ps.Length == 0 : ps.Length == 1 && (argType == typeof(void) ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType)))
                    { found = m; break; }
                }
            s_Cache[key] = found;
            return found;
        }

        /// <summary>Calls a message if the script has it; an exception is logged and the engine goes on. Returns whether it was there.</summary>
        internal static bool Call(MonoBehaviour target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, null);
            if (m == null) return false;
            Invoke(target, m, null);
            return true;
        }

        internal static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>SendMessage: every script on the object with a method of that name (taking the value, or nothing).</summary>
        internal static void SendToObject(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                MethodInfo m = hasValue ? Find(mb.GetType(), name, value == null ? typeof(void) : value.GetType()) : null;
                if (m != null) Invoke(mb, m, new[] { value });
                else if ((m = Find(mb.GetType(), name, null)) != null) Invoke(mb, m, null);
                else continue;
                received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}

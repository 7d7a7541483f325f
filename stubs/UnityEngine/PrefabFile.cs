// Stand-in of the Unity engine (not the engine): a prefab read from its file (JSON of the object tree, see README "Prefab files").
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Builds the template of a prefab from `NAME.prefab`: objects (name, active, tag, layer, children), their components
    /// by type name ("$type") and serialized fields. A field that holds an engine object names it: "Path/Child" (below the
    /// root, "." the root), "Path:Type" (that object's component of that type) or "@Name" (another asset, loaded as
    /// Resources loads it). The template is an asset: nothing in it wakes or is found; Instantiate copies it.
    /// </summary>
    internal static class PrefabFile
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static GameObject Load(string file, Func<string, Type, Object> loadAsset)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), Options))
            {
                var filled = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, Path.GetFileNameWithoutExtension(file), filled);
                root.m_Asset = true;
                Func<string, Type, Object> resolve = (text, type) => Resolve(root, text, type, loadAsset);
                foreach (KeyValuePair<Component, JsonElement> entry in filled)
                {
                    JsonElement enabled;
                    if (entry.Key is Behaviour b && entry.Value.TryGetProperty("enabled", out enabled)) b.m_Enabled = enabled.GetBoolean();
                    SerializedJson.Fill(entry.Key, entry.Value, resolve);
                }
                PlayerLoop.ForgetAsset(root);
                return root;
            }
        }

        static GameObject Build(JsonElement json, string defaultName, List<KeyValuePair<Component, JsonElement>> filled)
        {
            JsonElement v;
            GameObject go = new GameObject(json.TryGetProperty("name", out v) ? v.GetString() : defaultName);
            if (json.TryGetProperty("active", out v)) go.m_ActiveSelf = v.GetBoolean();
            if (json.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (json.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (json.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = c.GetProperty("$type").GetString();
                    Type type = FindType(typeName);
                    if (type == null) throw new InvalidDataException("prefab " + go.name + ": no component type " + typeName);
                    Component component = type == typeof(Transform) ? go.transform : go.AddComponentInternal(type, false);
                    filled.Add(new KeyValuePair<Component, JsonElement>(component, c));
                }
            if (json.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray())
                    Build(child, "GameObject", filled).transform.Attach(go.transform);
            return go;
        }

        static Object Resolve(GameObject root, string text, Type type, Func<string, Type, Object> loadAsset)
        {
            if (string.IsNullOrEmpty(text)) return null;
            if (text[0] == '@')
            {
                Object asset = loadAsset(text.Substring(1), typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
                return asset is GameObject g && type != typeof(GameObject) && type != typeof(Object) ? First(g, type) : asset;
            }
            int colon = text.LastIndexOf(':');
            string path = colon >= 0 ? text.Substring(0, colon) : text;
            Transform t = root.transform;
            if (path != "." && path != "")
                foreach (string part in path.Split('/'))
                {
                    t = t.m_Children.Find(c => c.m_GameObject.name == part);
                    if (t == null) throw new InvalidDataException("prefab " + root.name + ": no object " + path);
                }
            if (colon >= 0) type = FindType(text.Substring(colon + 1));
            if (type == typeof(GameObject) || type == typeof(Object)) return t.m_GameObject;
            Component found = First(t.m_GameObject, type);
            if (found == null) throw new InvalidDataException("prefab " + root.name + ": no " + type.Name + " on " + path);
            return found;
        }

        static Component First(GameObject go, Type type)
        {
            Component[] all = go.GetComponents(type);
            return all.Length > 0 ? all[0] : null;
        }

        static Type FindType(string name)
        {
            lock (s_types)
            {
                Type found;
                if (s_types.TryGetValue(name, out found)) return found;
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType(name);
                    if (t == null)
                        try { t = Array.Find(a.GetTypes(), x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                        catch (System.Reflection.ReflectionTypeLoadException) { }
                    if (t != null && typeof(Object).IsAssignableFrom(t)) { found = t; break; }
                }
                return s_types[name] = found;
            }
        }
    }
}

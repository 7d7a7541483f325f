// Stand-in of the Unity engine (not the engine): Resources (assets read from src/Resources) and ResourceRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Loads `src/Resources/&lt;path&gt;.*`: a text file (.txt .json .bytes .xml .csv ...) as a TextAsset; a
    /// ScriptableObject type from its JSON file (SerializedJson); a prefab (GameObject, or a component of its root) from
    /// its `.prefab` file (PrefabFile); art (textures, sprites, clips, fonts, materials...) as a blank placeholder when
    /// asked by type; missing prefabs and other missing assets as null.
    /// The same asset comes back while something still holds it, as in Unity.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, WeakReference<Object>> s_loaded = new Dictionary<string, WeakReference<Object>>();
        static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] PrefabExtension = { ".prefab" };

        static string Root { get { return Application.dataPath + "/Resources"; } }

        public static Object Load(string path, Type systemTypeInstance) { return LoadFile(Root, path, systemTypeInstance, s_loaded); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_loaded)
                foreach (KeyValuePair<string, WeakReference<Object>> entry in new List<KeyValuePair<string, WeakReference<Object>>>(s_loaded))
                {
                    Object held;
                    if (!entry.Value.TryGetTarget(out held) || ReferenceEquals(held, assetToUnload)) s_loaded.Remove(entry.Key);
                }
        }

        /// <summary>Assets nothing holds are already gone (the cache holds them weakly); done at once.</summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }

        /// <summary>Loads asset `name` (no extension) from folder `root`, as described above; also used by folder bundles.</summary>
        internal static Object LoadFile(string root, string name, Type type, Dictionary<string, WeakReference<Object>> loaded)
        {
            if (type == null) type = typeof(Object);
            bool component = typeof(Component).IsAssignableFrom(type);
            if (component || type == typeof(GameObject) || (type == typeof(Object) && FindFile(Path.Combine(root, name), PrefabExtension) != null))
            {
                GameObject prefab = (GameObject)LoadFile(root, name, typeof(GameObject), loaded, true);
                if (!component || prefab == null) return prefab;
                Component[] found = prefab.GetComponents(type);
                return found.Length > 0 ? found[0] : null;
            }
            return LoadFile(root, name, type, loaded, false);
        }

        static Object LoadFile(string root, string name, Type type, Dictionary<string, WeakReference<Object>> loaded, bool prefab)
        {
            string key = root + "/" + name + "|" + type.FullName;
            Object asset;
            lock (loaded)
            {
                WeakReference<Object> held;
                if (loaded.TryGetValue(key, out held) && held.TryGetTarget(out asset) && asset != null) return asset;
            }
            bool text = type.IsAssignableFrom(typeof(TextAsset));
            string file = FindFile(Path.Combine(root, name), prefab ? PrefabExtension : text ? TextExtensions : null);
            if (prefab)
                asset = file == null ? null : PrefabFile.Load(file, (other, otherType) => LoadFile(root, other, otherType, loaded));
            else if (type == typeof(AssetBundleManifest))
                asset = file == null ? null : new AssetBundleManifest(File.ReadAllText(file));
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null || type.IsAbstract || type == typeof(ScriptableObject)) return null;
                asset = ScriptableObject.CreateInstance(type);
                SerializedJson.Fill(asset, File.ReadAllText(file));
            }
            else if (text)
                asset = file == null ? null : new TextAsset(File.ReadAllBytes(file));
            else
                asset = type.IsAbstract || typeof(AssetBundle).IsAssignableFrom(type) ? null : Placeholder(type);
            if (asset == null) return null;
            asset.name = file != null ? Path.GetFileNameWithoutExtension(file) : Path.GetFileName(name);
            lock (loaded) loaded[key] = new WeakReference<Object>(asset);
            return asset;
        }

        /// <summary>A blank art asset: made by its parameterless constructor, or by the shortest one with default arguments.</summary>
        static Object Placeholder(Type type)
        {
            ConstructorInfo best = null;
            foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (best == null || c.GetParameters().Length < best.GetParameters().Length) best = c;
            if (best == null) return null;
            return (Object)best.Invoke(Array.ConvertAll(best.GetParameters(), p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null));
        }

        /// <summary>The file named `path` plus any extension (of `extensions` when given), the name compared case-insensitively.</summary>
        static string FindFile(string path, string[] extensions)
        {
            string folder = Path.GetDirectoryName(path), file = Path.GetFileName(path);
            if (!Directory.Exists(folder)) return null;
            foreach (string f in Directory.EnumerateFiles(folder))
            {
                string ext = Path.GetExtension(f);
                if ((string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), file, StringComparison.OrdinalIgnoreCase))
                    && ext != ".meta" && (extensions == null || Array.IndexOf(extensions, ext.ToLowerInvariant()) >= 0))
                    return f;
            }
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object _asset;
        internal ResourceRequest(Object asset) { _asset = asset; CompleteLater(); }

        public Object asset { get { return _asset; } }
    }
}

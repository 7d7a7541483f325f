// Stand-in of the Unity engine (not the engine): AssetBundle, its requests and AssetBundleManifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// No Unity bundle ships and none can be read here: a bundle is a folder of asset files, loaded as Resources
    /// loads them. A missing path, or a file that is a real bundle, gives null with Unity's error.
    /// </summary>
    public class AssetBundle : Object
    {
        static readonly HashSet<string> s_open = new HashSet<string>();
        readonly string _folder;
        readonly Dictionary<string, WeakReference<Object>> _loaded = new Dictionary<string, WeakReference<Object>>();

        AssetBundle(string folder) { _folder = folder; }

        public static AssetBundle LoadFromFile(string path)
        {
            string folder = Path.GetFullPath(path);
            if (!Directory.Exists(folder))
            {
                Debug.LogError(File.Exists(folder) ? "Failed to read data for the AssetBundle '" + path + "'." : "Unable to open archive file: " + path);
                return null;
            }
            lock (s_open)
                if (!s_open.Add(folder))
                {
                    Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            return new AssetBundle(folder) { name = Path.GetFileName(folder) };
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { return Resources.LoadFile(_folder, name, type, _loaded); }
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(LoadAsset(name)); }

        /// <summary>Closes the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (s_open) s_open.Remove(_folder);
            lock (_loaded)
            {
                Object asset;
                if (unloadAllLoadedObjects)
                    foreach (WeakReference<Object> held in _loaded.Values)
                        if (held.TryGetTarget(out asset)) DestroyImmediate(asset, true);
                _loaded.Clear();
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object _asset;
        internal AssetBundleRequest(Object asset) { _asset = asset; CompleteLater(); }
        public Object asset { get { return _asset; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle _bundle;
        internal AssetBundleCreateRequest(AssetBundle bundle) { _bundle = bundle; CompleteLater(); }
        public AssetBundle assetBundle { get { return _bundle; } }
    }

    /// <summary>The dependency table; in a folder bundle a JSON file {"bundle": ["dependency", ...], ...}.</summary>
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> _dependencies;
        internal AssetBundleManifest(string json) { _dependencies = JsonSerializer.Deserialize<Dictionary<string, string[]>>(json); }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            string[] deps;
            return _dependencies.TryGetValue(assetBundleName, out deps) ? (string[])deps.Clone() : new string[0];
        }
    }
}

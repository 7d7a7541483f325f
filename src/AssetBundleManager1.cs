using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads asset bundles by path through the path creater given to Init, each bundle once, after
/// the bundles the manifest says it depends on. A bundle that failed stays failed until
/// ClearFailedMap.
/// </summary>
public class AssetBundleManager1 : Singleton<AssetBundleManager1>
{
    private IPathCreater _pathCreater;
    private AssetBundleManifest _manifest;
    private Dictionary<string, AssetBundleLoader> _loaders = new Dictionary<string, AssetBundleLoader>();

    /// <summary>
    /// Reads the manifest from the bundle manifestBundleName; without it bundles load with no
    /// dependencies.
    /// </summary>
    public void Init(IPathCreater pathCreater, string manifestBundleName)
    {
        _pathCreater = pathCreater;
        AssetBundleLoader loader = new AssetBundleLoader(manifestBundleName);
        loader.Load(pathCreater.GetFullPath(manifestBundleName));
        if (loader.AbLoaderState == ABLoaderState.Success)
        {
            _manifest = loader.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest)) as AssetBundleManifest;
        }
        loader.Unload();
    }

    /// <summary>
    /// Loads the bundle at once; a bundle still loading asynchronously is returned as it is.
    /// </summary>
    public AssetBundleLoader LoadAssetBundle(string path)
    {
        AssetBundleLoader loader = GetLoader(path);
        if (loader.AbLoaderState == ABLoaderState.Wait)
        {
            string[] deps = GetDependencies(path);
            for (int i = 0; i < deps.Length; i++)
            {
                LoadAssetBundle(deps[i]);
            }
            loader.Load(GetFullPath(path));
        }
        return loader;
    }

    /// <summary>
    /// Starts the load of the bundle and its dependencies; onLoaded is called once it has loaded
    /// or failed (at once when it already has).
    /// </summary>
    public AssetBundleLoader LoadAssetBundleAsyn(string path, Action<AssetBundleLoader> onLoaded)
    {
        AssetBundleLoader loader = GetLoader(path);
        if (loader.AbLoaderState == ABLoaderState.Wait)
        {
            List<AssetBundleLoader> dependencies = new List<AssetBundleLoader>();
            string[] deps = GetDependencies(path);
            for (int i = 0; i < deps.Length; i++)
            {
                dependencies.Add(LoadAssetBundleAsyn(deps[i], null));
            }
            StartCoroutine(loader.LoadAsync(GetFullPath(path), dependencies));
        }
        loader.AddLoadedListener(onLoaded);
        return loader;
    }

    /// <summary>
    /// Frees the files of the loaded bundles; the assets taken from them stay usable and a later
    /// request loads the bundle again.
    /// </summary>
    public void UnLoadUnUseAssetBundles()
    {
        List<string> unloaded = new List<string>();
        foreach (KeyValuePair<string, AssetBundleLoader> pair in _loaders)
        {
            if (pair.Value.AbLoaderState == ABLoaderState.Success)
            {
                pair.Value.Unload();
                unloaded.Add(pair.Key);
            }
        }
        for (int i = 0; i < unloaded.Count; i++)
        {
            _loaders.Remove(unloaded[i]);
        }
    }

    /// <summary>
    /// Forgets the failed bundles, so that the next request tries them again (after an update).
    /// </summary>
    public void ClearFailedMap()
    {
        List<string> failed = new List<string>();
        foreach (KeyValuePair<string, AssetBundleLoader> pair in _loaders)
        {
            if (pair.Value.AbLoaderState == ABLoaderState.Failed)
            {
                failed.Add(pair.Key);
            }
        }
        for (int i = 0; i < failed.Count; i++)
        {
            _loaders.Remove(failed[i]);
        }
    }

    private AssetBundleLoader GetLoader(string path)
    {
        AssetBundleLoader loader;
        if (!_loaders.TryGetValue(path, out loader))
        {
            loader = new AssetBundleLoader(path);
            _loaders.Add(path, loader);
        }
        return loader;
    }

    private string GetFullPath(string path)
    {
        return _pathCreater != null ? _pathCreater.GetFullPath(path) : string.Empty;
    }

    private string[] GetDependencies(string path)
    {
        return _manifest != null ? _manifest.GetDirectDependencies(path) : new string[0];
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One asset bundle file and the loads of the assets in it. A bundle whose file is missing ends
/// Failed; its assets are then looked up in Resources by name, as ResourceManager.Load does for
/// names without a bundle.
/// </summary>
public class AssetBundleLoader
{
    private string _path;
    private AssetBundle _assetBundle;
    private ABLoaderState _abLoaderState = ABLoaderState.Wait;
    private List<Action<AssetBundleLoader>> _onLoadedList = new List<Action<AssetBundleLoader>>();

    public AssetBundleLoader(string path)
    {
        _path = path;
    }

    public string Path { get { return _path; } }

    public ABLoaderState AbLoaderState { get { return _abLoaderState; } }

    /// <summary>
    /// Calls onLoaded once the bundle is loaded or failed, at once when it already is.
    /// </summary>
    public void AddLoadedListener(Action<AssetBundleLoader> onLoaded)
    {
        if (onLoaded == null)
        {
            return;
        }
        if (_abLoaderState == ABLoaderState.Success || _abLoaderState == ABLoaderState.Failed)
        {
            onLoaded(this);
            return;
        }
        _onLoadedList.Add(onLoaded);
    }

    public void Load(string fullPath)
    {
        _abLoaderState = ABLoaderState.Loading;
        OnBundleLoaded(File.Exists(fullPath) ? AssetBundle.LoadFromFile(fullPath) : null);
    }

    /// <summary>
    /// Waits for the bundles this one depends on, whose loads the caller has started, then loads
    /// the file.
    /// </summary>
    public IEnumerator LoadAsync(string fullPath, List<AssetBundleLoader> dependencies)
    {
        _abLoaderState = ABLoaderState.Loading;
        for (int i = 0; i < dependencies.Count; i++)
        {
            while (dependencies[i].AbLoaderState == ABLoaderState.Wait || dependencies[i].AbLoaderState == ABLoaderState.Loading)
            {
                yield return null;
            }
        }
        AssetBundle bundle = null;
        if (File.Exists(fullPath))
        {
            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(fullPath);
            yield return request;
            bundle = request.assetBundle;
        }
        OnBundleLoaded(bundle);
    }

    private void OnBundleLoaded(AssetBundle bundle)
    {
        _assetBundle = bundle;
        _abLoaderState = bundle != null ? ABLoaderState.Success : ABLoaderState.Failed;
        List<Action<AssetBundleLoader>> listeners = _onLoadedList;
        _onLoadedList = new List<Action<AssetBundleLoader>>();
        for (int i = 0; i < listeners.Count; i++)
        {
            listeners[i](this);
        }
    }

    /// <summary>
    /// Component types are asked for as their GameObject by the callers.
    /// </summary>
    public Object LoadAsset(string assetName, Type type)
    {
        if (_assetBundle != null)
        {
            return _assetBundle.LoadAsset(assetName, type);
        }
        return Resources.Load(assetName, type);
    }

    public void LoadAssetAsyn<T>(string assetName, Action<T> onLoaded) where T : Object
    {
        Singleton<AssetBundleManager1>.Instance.StartCoroutine(LoadAssetAsync(assetName, typeof(T), delegate (Object asset)
        {
            onLoaded(asset as T);
        }));
    }

    public IEnumerator LoadAssetAsync(string assetName, Type type, Action<Object> onLoaded)
    {
        Object asset;
        if (_assetBundle != null)
        {
            asset = _assetBundle.LoadAsset(assetName, type);
            yield return null;
        }
        else
        {
            ResourceRequest request = Resources.LoadAsync(assetName, type);
            yield return request;
            asset = request.asset;
        }
        onLoaded(asset);
    }

    /// <summary>
    /// Frees the bundle file; assets already taken from it stay usable.
    /// </summary>
    public void Unload()
    {
        if (_assetBundle != null)
        {
            _assetBundle.Unload(false);
            _assetBundle = null;
        }
        _abLoaderState = ABLoaderState.Release;
    }
}

/*
 * Loads assets by name from asset bundles and caches them: a successful load goes into _assets and
 * a null result into _failedMap, and both stop later requests from loading again. Synchronous and
 * asynchronous loads meet in OnAssetLoaded, which records the result and then runs every callback
 * queued in _loadingMap for that name, so several async requests for one name share a single
 * bundle load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// The release build's loader: each asset sits in the bundle named after it in lower case, loaded
/// through AssetBundleManager1 (which falls back to Resources when the bundle is missing).
/// Component types are loaded as their GameObject and handed out as the component.
/// </summary>
public class RuntimeResLoader : ResLoader
{
    /// <summary>
    /// Keyed by name only, so an asset loaded for one type is handed out through
    /// GetComponentFromAsset for whatever type a later call asks for.
    /// </summary>
    private Dictionary<string, Object> _assets = new Dictionary<string, Object>();
    /// <summary>
    /// Only the keys are used; a name here makes LoadAsset return null and async loads call back
    /// with null, without retrying, until ClearFailedMap or Init clears it.
    /// </summary>
    private Dictionary<string, bool> _failedMap = new Dictionary<string, bool>();
    /// <summary>
    /// Callbacks of the names being loaded asynchronously.
    /// </summary>
    private Dictionary<string, List<Action<Object>>> _loadingMap = new Dictionary<string, List<Action<Object>>>();

    public override void Init()
    {
        // A load still in flight stores its result when it finishes, but its queued callbacks are
        // lost with the cleared map.
        _assets.Clear();
        _failedMap.Clear();
        _loadingMap.Clear();
    }

    public override T LoadAsset<T>(string assetName)
    {
        Object asset;
        if (!_assets.TryGetValue(assetName, out asset))
        {
            if (_failedMap.ContainsKey(assetName))
            {
                return null;
            }
            // If an async load of this name is pending, OnAssetLoaded runs its queued callbacks
            // with this synchronous result.
            AssetBundleLoader loader = Singleton<AssetBundleManager1>.Instance.LoadAssetBundle(GetBundlePath(assetName));
            asset = loader.LoadAsset(assetName, GetLoadType(typeof(T)));
            OnAssetLoaded(assetName, asset);
        }
        return ResourcesManager.GetComponentFromAsset<T>(asset);
    }

    public override bool LoadAssetAsyn<T>(string assetName, UnityAction<string, T, object> callBack, object param)
    {
        Object asset;
        if (_assets.TryGetValue(assetName, out asset))
        {
            if (callBack != null)
            {
                callBack(assetName, ResourcesManager.GetComponentFromAsset<T>(asset), param);
            }
            return true;
        }
        if (_failedMap.ContainsKey(assetName))
        {
            if (callBack != null)
            {
                callBack(assetName, null, param);
            }
            return false;
        }

        List<Action<Object>> callBacks;
        bool isLoading = _loadingMap.TryGetValue(assetName, out callBacks);
        if (!isLoading)
        {
            callBacks = new List<Action<Object>>();
            _loadingMap.Add(assetName, callBacks);
        }
        if (callBack != null)
        {
            // Wraps the typed callback so one queue of plain Object callbacks can serve requests
            // made with different T.
            callBacks.Add(delegate (Object loaded)
            {
                callBack(assetName, ResourcesManager.GetComponentFromAsset<T>(loaded), param);
            });
        }
        // Only the first request for a name starts a load; later ones just queue their callback
        // above.
        if (!isLoading)
        {
            Type loadType = GetLoadType(typeof(T));
            Singleton<AssetBundleManager1>.Instance.LoadAssetBundleAsyn(GetBundlePath(assetName), delegate (AssetBundleLoader loader)
            {
                Singleton<AssetBundleManager1>.Instance.StartCoroutine(loader.LoadAssetAsync(assetName, loadType, delegate (Object loaded)
                {
                    OnAssetLoaded(assetName, loaded);
                }));
            });
        }
        // True means the asset is cached or on its way; false is returned only for a name already
        // in the failed map.
        return true;
    }

    public override bool PreLoadAssetAsyn<T>(string assetName)
    {
        return LoadAssetAsyn<T>(assetName, null, null);
    }

    public override bool PreLoadAsset<T>(string assetName)
    {
        return LoadAsset<T>(assetName) != null;
    }

    public override bool IsFinishLoad(string assetName)
    {
        // False while a load is pending or was never asked for.
        return _assets.ContainsKey(assetName) || _failedMap.ContainsKey(assetName);
    }

    public override T FindAsset<T>(string assetName)
    {
        Object asset;
        _assets.TryGetValue(assetName, out asset);
        return ResourcesManager.GetComponentFromAsset<T>(asset);
    }

    public override T GetAsset<T>(string assetName)
    {
        T asset = FindAsset<T>(assetName);
        if (asset == null && Global.DEBUG)
        {
            Debug.LogWarningFormat("asset not loaded:{0}", assetName);
        }
        return asset;
    }

    public override bool HaveAsset(string assetName)
    {
        return _assets.ContainsKey(assetName);
    }

    public override void UnLoadAsset(string assetName)
    {
        // Drops only the cached reference; the bundle and the failed map are untouched, and the
        // next LoadAsset loads the asset again.
        _assets.Remove(assetName);
    }

    /// <summary>
    /// Assets are dropped one by one through UnLoadAsset by the managers that count their users,
    /// so there is nothing else to drop here.
    /// </summary>
    public override void UnLoadUnUseAsset()
    {
    }

    public override void ClearFailedMap()
    {
        _failedMap.Clear();
    }

    private void OnAssetLoaded(string assetName, Object asset)
    {
        if (asset != null)
        {
            // Recorded before the callbacks run, so a callback that calls FindAsset or LoadAsset
            // for this name gets the cached asset.
            _assets[assetName] = asset;
        }
        else if (!_failedMap.ContainsKey(assetName))
        {
            _failedMap.Add(assetName, true);
        }

        List<Action<Object>> callBacks;
        if (_loadingMap.TryGetValue(assetName, out callBacks))
        {
            _loadingMap.Remove(assetName);
            for (int i = 0; i < callBacks.Count; i++)
            {
                callBacks[i](asset);
            }
        }
    }

    /// <summary>
    /// Lower-cases with the invariant culture, so "UI_Main" maps to the bundle "ui_main" whatever
    /// the system locale.
    /// </summary>
    private static string GetBundlePath(string assetName)
    {
        return assetName.ToLowerInvariant();
    }

    private static Type GetLoadType(Type type)
    {
        // For example, Transform gives GameObject while Texture2D stays Texture2D.
        return typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type;
    }
}

/*
 * Wraps one asset bundle together with its load state, its per-asset async requests, a reference
 * count and expiry timing. The bundle is opened either by the LoadAssetBundleAsync coroutine or by
 * LoadAssetBundle. Both end in LoadOver, which creates the request table, marks the cache
 * finished, takes the first reference and fires the finished callback, or in LoadFailed, which
 * fires the failed callback once. Asset reads work only after that point: LoadAssetAsync queues
 * one request per prefab name, IsAyncLoadFnished and GetAssetAync read it back, and LoadAssetSync
 * falls back to a blocking load. Acquire and Release count users, and IsExpired reports when an
 * unused, non-resident cache has been idle longer than UNUSED_WAIT.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleCache
{
    /// <summary>
    /// Seconds of unscaled time that a released, non-resident cache must stay unused before
    /// IsExpired turns true.
    /// </summary>
    const float UNUSED_WAIT = 5.0f;

    private AssetBundle _assetBundle;
    private bool _isResident;
    private float _lastUsedTime;
    private int _usedCount;
    private string _assetBundleName = string.Empty;
    private bool _isLoadFinished = false;
    private bool _isLoadFailed = false;
    private bool _isAyncLoading = false;
    /// <summary>
    /// Created in LoadOver and dropped in Unload. It is null until a load finishes, which is why
    /// every reader checks _isLoadFinished first.
    /// </summary>
    private Dictionary<string, AssetBundleRequest> _allAssetBundleRequestDic = null;
    private Callback<string> _loadFailedCallBack = null;
    private Callback<AssetBundleCache> _loadFnishedCallBack = null;

    private List<string> _dependencyList = new List<string>();
    /// <summary>
    /// Names queued by AddPreloadAssetAsync; the coroutine load path requests them once the bundle
    /// is open.
    /// </summary>
    private List<string> _preloadAssetList = new List<string>();

    public AssetBundleCache()
    {

    }

    public AssetBundleCache(AssetBundle assetBundle, bool isResident, string assetBundleName)
    {
        _assetBundle = assetBundle;
        _isResident = isResident;
        _lastUsedTime = 0.0f;
        _usedCount = 0;
        _assetBundleName = assetBundleName;
    }

    public bool IsLoadFinished
    {
        get { return _isLoadFinished; }
    }

    public bool IsLoadFailed
    {
        get { return _isLoadFailed; }
    }

    public string AssetBundleName
    {
        get { return _assetBundleName; }
    }

    public void Init(string assetBundleName, bool isResident, Dictionary<string,int> checkloop)
    {
        _assetBundleName = assetBundleName;
        _isResident = isResident;
        _lastUsedTime = 0.0f;
        _usedCount = 0;
        _isLoadFinished = false;
        _isLoadFailed = false;
        _dependencyList.Clear();
        // Only the keys of checkloop are kept as dependency names. This bundle's own name is
        // removed (first match only) so that it never waits on itself.
        _dependencyList.AddRange(checkloop.Keys);

        for (int i=0; i< _dependencyList.Count; ++i)
        {
            string name = _dependencyList[i];
            if(name == _assetBundleName)
            {
                _dependencyList.RemoveAt(i);
                break;
            }
        }
    }

    public void AddPreloadAssetAsync(string prefabName)
    {
        // A repeated name is ignored. If the bundle is not open yet, LoadAssetAsync returns false
        // but the name is still recorded, so it is requested once the coroutine finishes loading.
        if (_preloadAssetList.Contains(prefabName))
            return;

        LoadAssetAsync(prefabName);
        _preloadAssetList.Add(prefabName);
    }

    public IEnumerator LoadAssetBundleAsync(string assetBundleName,bool isResident,Callback<string> loadFailedCallBack,Callback<AssetBundleCache> loadFnishedCallBack)
    {
        _loadFnishedCallBack = loadFnishedCallBack;
        _loadFailedCallBack = loadFailedCallBack;
        // Residency is forced to true here, which keeps IsExpired false for a cache loaded this
        // way.
        _isResident = true;
        _lastUsedTime = 0.0f;
        _usedCount = 0;
        _assetBundleName = assetBundleName;
        // While this flag is set, LoadAssetBundle returns without loading, so a blocking load
        // cannot run alongside the coroutine.
        _isAyncLoading = true;

        string fullPath = Singleton<AssetBundleManager>.Instance.GetAssetBundleFullPath(_assetBundleName);
        AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(fullPath);
        yield return bundleLoadRequest;

        AssetBundle myLoadedAssetBundle = bundleLoadRequest.assetBundle;
        if (myLoadedAssetBundle == null)
        {
            LoadFailed();
            yield break;
        }

        _assetBundle = myLoadedAssetBundle;

        // LoadOver receives true on this path; that makes LoadAllAsset return early and makes the
        // preload list get requested.
        LoadOver(true);
    }

    public void LoadAssetBundle(string assetBundleName, bool isResident, Callback<string> loadFailedCallBack, Callback<AssetBundleCache> loadFnishedCallBack)
    {
        if(_isAyncLoading)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("isAyncLoading iglore LoadAssetBundleSync:{0}", assetBundleName);
            }

            return;
        }

        _loadFnishedCallBack = loadFnishedCallBack;
        _loadFailedCallBack = loadFailedCallBack;
        // As in the coroutine, residency is forced to true.
        _isResident = true;
        _lastUsedTime = 0.0f;
        _usedCount = 0;
        _assetBundleName = assetBundleName;

        string fullPath = Singleton<AssetBundleManager>.Instance.GetAssetBundleFullPath(_assetBundleName);
        _assetBundle = AssetBundle.LoadFromFile(fullPath);

        // Passing false makes LoadOver skip requesting the preload list.
        if(_assetBundle != null)
            LoadOver(false);
        else
            LoadFailed();
    }

    public bool IsDependencyListLoadFinish()
    {
        AssetBundleManager assetBundleManager = Singleton<AssetBundleManager>.Instance;

        for (int i = 0; i<_dependencyList.Count;++i)
        {
            string assetBundleName = _dependencyList[i];

            // A dependency the manager does not know is skipped and does not hold up the result.
            AssetBundleCache assetBundleCache = assetBundleManager.FindAssetBundleCache(assetBundleName);
            if (assetBundleCache == null)
                continue;
            
            // A dependency that failed counts as settled, so a failure does not block the bundles
            // that depend on it.
            if (!assetBundleCache.IsLoadFinished && !assetBundleCache.IsLoadFailed)
                return false;
        }

        return true;
    }

    public bool IsAyncLoadFnished(string prefabName,bool checkDependency = false)
    {
        if (_isLoadFailed)
            return false;

        if (!_isLoadFinished)
            return false;

        // The dependency scan runs on every call, because it is evaluated first, but it only
        // affects the result when checkDependency is true; LoadAssetSync uses the default, false.
        if (!IsDependencyListLoadFinish() && checkDependency)
            return false;

        if(!_allAssetBundleRequestDic.ContainsKey(prefabName))
            return false;

        AssetBundleRequest assetBundleRequest = null;
        if (_allAssetBundleRequestDic.TryGetValue(prefabName, out assetBundleRequest))
        {
            // True only once the queued request for this name has completed.
            return assetBundleRequest.isDone;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarningFormat("Failed to find assetBundleRequest:{0}",prefabName);
        }

        return false;
    }

    public bool LoadAssetAsync(string prefabName)
    {
        if (_isLoadFailed)
            return false;

        if (!_isLoadFinished)
            return false;

        // An existing request is reused, so each name is requested at most once per load.
        if (_allAssetBundleRequestDic.ContainsKey(prefabName))
           return true;

        // Non-blocking load; the asset becomes readable through GetAssetAync once the request
        // reports isDone.
        AssetBundleRequest assetBundleRequest = _assetBundle.LoadAssetAsync(prefabName);
                   
        if(assetBundleRequest == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("LoadAssetAsync failed:{0} assetBundleName:{1}",prefabName,_assetBundleName);
            }
            return false;
        }
        else
        {
            _allAssetBundleRequestDic.Add(prefabName, assetBundleRequest);
        }

        return true;
    }

    public UnityEngine.Object GetAssetAync(string prefabName)
    {
        if (_isLoadFailed)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("GetAssetAync Failed isLoadFailed:{0}", prefabName);
            }
            return null;
        }

        if (!_isLoadFinished)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("GetAssetAync Failed not loadFinished:{0}", prefabName);
            }
            return null;
        }

        AssetBundleRequest assetBundleRequest = null;
        if (_allAssetBundleRequestDic.TryGetValue(prefabName, out assetBundleRequest))
        {
            bool isFinish = assetBundleRequest.isDone;
            if (!isFinish && Global.DEBUG)
            {
                Debug.LogWarningFormat("GetAssetAync Failed to find assetBundleRequest:{0} not load Finish", prefabName);
            }

            // An unfinished request yields null instead of blocking.
            UnityEngine.Object returnObject = null;
            if(isFinish)
                returnObject = assetBundleRequest.asset;

            return returnObject;
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("GetAssetAync Failed to find assetBundleRequest:{0}",prefabName);
            }
        }

        return null;
    }

    public UnityEngine.Object LoadAssetSync(string prefabName,bool isAddAyncTask = true)
    {
        if (_isLoadFailed)
            return null;
        
        if (!_isLoadFinished)
        {
            // Opens the bundle synchronously on demand, using the name and callbacks stored
            // earlier. If a coroutine load is running, LoadAssetBundle returns at once and this
            // call returns null.
            LoadAssetBundle(_assetBundleName, _isResident, _loadFailedCallBack, _loadFnishedCallBack);
        }

        UnityEngine.Object loadObject = null;
        if (_isLoadFinished)
        {
            // A completed async request is reused. Otherwise the asset is loaded with a blocking
            // call and, when isAddAyncTask is true, an async request is also queued so that later
            // calls take this first branch.
            if (IsAyncLoadFnished(prefabName))
            {
                loadObject = GetAssetAync(prefabName);
            }
            else
            {
                loadObject = _assetBundle.LoadAsset(prefabName);
                if(isAddAyncTask)
                    LoadAssetAsync(prefabName);
            }

            if (loadObject == null && Global.DEBUG)
            {
                Debug.LogWarningFormat("LoadAssetSync prefabName :{0} failed asset not in assetBundle:{1}", prefabName, _assetBundleName);
            }
        }

        return loadObject;
    }

    public T LoadAssetSync<T>(string prefabName,bool isAddAyncTask = true) where T : UnityEngine.Object
    {
        if (_isLoadFailed)
            return null;

        if (!_isLoadFinished)
        {
            LoadAssetBundle(_assetBundleName, _isResident, _loadFailedCallBack, _loadFnishedCallBack);
        }

        UnityEngine.Object loadObject = null;
        if (_isLoadFinished)
        {
            if (IsAyncLoadFnished(prefabName))
            {
                loadObject = GetAssetAync(prefabName);
            }
            else
            {
                // Same flow as the non-generic overload, except the blocking load filters by type
                // T and the result is cast with as, so an asset of another type comes back null.
                loadObject = _assetBundle.LoadAsset(prefabName, typeof(T));
                if (isAddAyncTask)
                    LoadAssetAsync(prefabName);
            }
        }

        return loadObject as T;
    }


    private void LoadOver(bool isSync)
    {
        // A second completion is ignored, so the finished callback fires once per load.
        if (_isLoadFinished)
            return;

        // The table must exist before the finished flag lets the async methods proceed. The flag
        // must be set before Acquire, which ignores unfinished caches, so a load always starts
        // with a use count of 1.
        _allAssetBundleRequestDic = new Dictionary<string, AssetBundleRequest>();
        _isLoadFinished = true;
        Acquire();

        LoadAllAsset(isSync);
        _isAyncLoading = false;

        if(isSync)
        {
            for (int i = 0; i < _preloadAssetList.Count; ++i)
            {
                LoadAssetAsync(_preloadAssetList[i]);
            }
        }

        if (_loadFnishedCallBack != null)
        {
            _loadFnishedCallBack(this);
        }
    }

    private void LoadFailed()
    {
        // Repeated failures are reported once; the flag stays set until Unload.
        if (_isLoadFailed)
            return;

        if (Global.DEBUG)
        {
            Debug.LogWarningFormat("AssetBundleCache LoadFailed:{0}", _assetBundleName);
        }

        _isLoadFailed = true;
        _isAyncLoading = false;

        if (_loadFailedCallBack != null)
        {
            _loadFailedCallBack(_assetBundleName);
        }
    }

    public void Acquire()
    {
        if (!_isLoadFinished)
            return;

        _usedCount++;
    }

    public void Release()
    {
        // The count has no lower bound. Each Release that leaves it at or below zero restarts the
        // idle timer used by IsExpired.
        _usedCount--;
        if (_usedCount <= 0)
        {
            _lastUsedTime = Time.unscaledTime;
        }
    }

    public void Unload()
    {
        // Resets the load state so the cache can be loaded again; _isResident and _usedCount are
        // reset by the next load.
        _isLoadFinished = false;
        _isLoadFailed = false;
        _assetBundleName = string.Empty;
        _isAyncLoading = false;

        if (_assetBundle != null)
        {
            // Unload(false) frees the bundle but keeps objects already loaded from it in memory.
            _assetBundle.Unload(false);
            _assetBundle = null;
        }

        if (_allAssetBundleRequestDic != null)
        {
            _allAssetBundleRequestDic.Clear();
            _allAssetBundleRequestDic = null;
        }

        _loadFnishedCallBack = null;
        _loadFailedCallBack = null;
        _dependencyList.Clear();
        _preloadAssetList.Clear();
    }

    public void LoadAllAsset(bool isSync)
    {
        if (isSync)
            return;

        float time = Time.realtimeSinceStartup;
    }

    public AssetBundle AssetBundle
    {
        get
        {
            return _assetBundle;
        }
    }

    public bool IsResident
    {
        get { return _isResident; }
    }

    public bool IsExpired
    {
        get
        {
            // For example, a non-resident cache released at unscaled time 10 and not acquired
            // again becomes expired just after time 15.
            bool isExpired = !IsResident && _usedCount <= 0 && (Time.unscaledTime - _lastUsedTime) > UNUSED_WAIT && IsLoadFinishedOrLoadFailed;
            return isExpired;
        }
    }

    public bool IsLoadFinishedOrLoadFailed
    {
        get
        {
            return _isLoadFailed || _isLoadFinished;
        }
    }

    public bool IsUsed
    {
        get
        {
            return _usedCount > 0;
        }
    }
}

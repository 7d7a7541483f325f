/*
 * Loads Unity asset bundles by name together with their dependencies, and keeps one
 * AssetBundleCache entry per bundle in a pooled name-keyed cache. Init must succeed first: it
 * reads the AssetBundleConfig and the AssetBundleManifest, and every later load, release or unload
 * reads them. Loads walk the manifest's dependency graph depth first, so dependencies are
 * requested before the bundles that need them. Each bundle is loaded either synchronously or by a
 * coroutine. ReleaseAssetBundle only calls Release on the entries and leaves eviction to the
 * timer-driven Tick, while UnloadAssetBundle evicts non-resident, unused entries at once. Names
 * that fail to load are remembered, and both load paths return null for them from then on.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using GameUpdate;
using System;
using System.Text;


public class AssetBundleManager : Singleton<AssetBundleManager>
{

    private const string MATERIAL_BUNDLE = ".Material";
    /// <summary>
    /// 解密接口( 有参数assetbundle name, 返回解密后的byte[] )
    /// </summary>
    public delegate byte[] CallBack(string file);
    public CallBack Decrypt;

    /// <summary>
    /// Assigned only by Init; the dependency walks call into it, so any load, release or unload
    /// before a successful Init throws.
    /// </summary>
    AssetBundleManifest _assetBundleManifest = null;
    AssetBundleConfig _assetBundleConfig = null;
    /// <summary>
    /// Set as soon as the abconfig bundle opens, before its config asset is checked, so it can be
    /// true even when Init returns false.
    /// </summary>
    bool _hasAssetBunde = false;
    private StringBuilder _loadAssetBundleCostTime = new StringBuilder();
    public event Callback InitEvent;

	private ObjectPool<AssetBundleCache> _assetBundleCachePool = new ObjectPool<AssetBundleCache>(null, null);
    /// <summary>
    /// The dictionary and the list hold the same names; the list lets Tick and Init remove entries
    /// by index while walking, and Tick indexes the dictionary by each listed name, so a listed
    /// name missing from the dictionary would throw.
    /// </summary>
    Dictionary<string, AssetBundleCache> _assetBundleCacheDict = new Dictionary<string, AssetBundleCache>();
    List<string> _assetBundleCacheList = new List<string>();

    /// <summary>
    /// Only ever appended to; both load implementations check it first, so a name recorded here
    /// yields null on every later request.
    /// </summary>
    List<string> _failedList = new List<string>();

    public bool HasAssetBunde { get { return _hasAssetBunde; } }
    public AssetBundleConfig AssetBundleConfig { get { return _assetBundleConfig; } }

    protected override void Awake()
    {
        base.Awake();
        // Eviction of released bundles depends on this timer calling Tick; ReleaseAssetBundle
        // itself never unloads anything.
        Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1, TimeType.Unscaled);
    }

    void Tick()
    {
        int index = 0;
        // The index only advances when an entry is kept, because RemoveAt shifts later names down:
        // with [a, b, c] and b expired, c moves to index 1 and is checked on the next pass.
        while (index < _assetBundleCacheList.Count)
        {
            string assetBundleName = _assetBundleCacheList[index];
            AssetBundleCache bundleCache = _assetBundleCacheDict[assetBundleName];
            if (bundleCache.IsExpired)
            {
                // Removed from both collections before Unload and the pool Release, so the
                // recycled object can no longer be found by name when Get hands it out again.
                _assetBundleCacheDict.Remove(assetBundleName);
                _assetBundleCacheList.RemoveAt(index);

                bundleCache.Unload();
                _assetBundleCachePool.Release(bundleCache);
            }
            else
            {
                index++;
            }
        }
    }

    void PrintLoadBundleCostTime()
    {
        // Writes the builder's text as a .txt file under Cache/LoadbundleCostTime; in debug builds
        // Init schedules this repeatedly on the timer.
        ResourceManager.SaveTextFile("Cache/LoadbundleCostTime",  _loadAssetBundleCostTime.ToString(), ".txt");
    }
    /// <summary>
    /// Returns false if the abconfig bundle, its AssetBundleConfig asset or the dependency bundle
    /// cannot be loaded; the cache cleanup, the debug timer and InitEvent run only after all three
    /// succeed.
    /// </summary>
    public bool Init()
    {
        //check bundle exist.
        string createConfig = Path.Combine(ResourceManager.StreamingAssetsPath_fb1, "abconfig");
        // createConfig only feeds the log text; LoadBundle locates the file through
        // ResourceManagerImpl first and falls back to StreamingAssetsPath_fb1.
        AssetBundle assetbundle = LoadBundle("abconfig");

        if (null == assetbundle)
        {
            if ( Global.DEBUG )
            {
                Debug.LogError(string.Format("Failed to create asset bundle config {0}!", createConfig));
            }

            return false;
        }

        _hasAssetBunde = true;

        _assetBundleConfig = (AssetBundleConfig)assetbundle.LoadAsset("abconfig");

        // Unload(false) frees the bundle but keeps objects already loaded from it, so
        // _assetBundleConfig stays valid afterwards.
        assetbundle.Unload(false);

        if (null == _assetBundleConfig)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("Failed to load asset bundle config {0}!", createConfig));
            }

            return false;
        }

        //check manifest
        string dependencyConfig = Path.Combine(ResourceManager.StreamingAssetsPath_fb1, "dependency");
        AssetBundle dependencyAssetbundle = LoadBundle("dependency");

        if (null == dependencyAssetbundle)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("Failed to load dependencyAssetBundle {0}!", dependencyConfig));
            }
            return false;
        }

        _assetBundleManifest = dependencyAssetbundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        // Same as with abconfig: the manifest asset stays usable after its bundle is unloaded.
        dependencyAssetbundle.Unload(false);
        // 冗余bundle做清理，防止AB被错误的加入缓存列表，并且不会卸载
        if (_assetBundleCacheList.Count > 0)
        {
            int index = 0;
            while (index < _assetBundleCacheList.Count)
            {
                string assetBundleName = _assetBundleCacheList[index];
                AssetBundleCache bundleCache = _assetBundleCacheDict[assetBundleName];
                // This matters when Init runs again with entries already cached: resident entries
                // survive, every other one is unloaded and returned to the pool.
                if (bundleCache.IsResident == false)
                {
                    bundleCache.Unload();
                    _assetBundleCachePool.Release(bundleCache);
                    _assetBundleCacheList.RemoveAt(index);
                    _assetBundleCacheDict.Remove(assetBundleName);
                }
                else
                {
                    index++;
                }
            }
        }
        if (Global.LOG)
        {
            Debug.Log("Init AssetBundleManager success!");
        }

        if (Global.DEBUG)
        {
            Singleton<TimerEventMgr>.Instance.Add(0, PrintLoadBundleCostTime, 0, 10, TimeType.Unscaled);
        }

        // Subscribers hear only about a fully successful Init.
        if( InitEvent != null )
        {
            InitEvent();
        }
        return true;
    }

    public bool HasAssetBundle( string assetBundleName )
    {
        // Needs a successful Init, since _assetBundleConfig is dereferenced without a check.
        return _assetBundleConfig.HasAssetBundleInfo(assetBundleName.ToLower());
    }

    public AssetBundleCache LoadAssetBundleAsync(string assetBundleName)
    {
        assetBundleName = assetBundleName.ToLowerInvariant();
        // A name is treated as unknown when the config returns info whose name is empty; the
        // method then returns null without touching any dependency.
        if (string.IsNullOrEmpty(_assetBundleConfig.GetAssetBundleInfo(assetBundleName).name))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            }

            return null;
        }

        return RecursionLoadAssetAsyncFromLocalFile(assetBundleName, null);
    }

    AssetBundleCache RecursionLoadAssetAsyncFromLocalFile(string assetName, Dictionary<string, int> checkloop)
    {
        if (checkloop == null)
        {
            checkloop = new Dictionary<string, int>();
        }

        // Dependencies load before the bundle itself, depth first, and checkloop marks each one on
        // first sight so it is visited once. Example: if A depends on B and C, and B on C, the
        // order is C, B, then A.
        foreach (string str in _assetBundleManifest.GetDirectDependencies(assetName))
        {
            if (!checkloop.ContainsKey(str))
            {
                checkloop.Add(str, 1);
                RecursionLoadAssetAsyncFromLocalFile(str, checkloop);
            }
        }

        return LoadAssetBundleAyncImpl(assetName, checkloop);
    }

    AssetBundleCache LoadAssetBundleAyncImpl(string assetBundleName, Dictionary<string, int> checkloop)
    {
        // A failed dependency yields null here, but the walk continues and its dependents are
        // still loaded.
        if( _failedList.Contains(assetBundleName) )
        {
            // do not load any more.
            return null;
        }

        AssetBundleCache assetBundleCache;
        // An entry that is already cached, loaded or still loading, is acquired and returned, so
        // no second coroutine starts for the same name.
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            assetBundleCache.Acquire();
            return assetBundleCache;
        }

        AssetBundleInfo info = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);
        // The Reside bit of miscFlag marks a bundle resident; such entries survive Init's cleanup
        // and are never evicted by UnloadAssetBundleImpl.
        bool isResident = (info.miscFlag & (int)AssetBundleMiscFlag.Reside) != 0;

        assetBundleCache = _assetBundleCachePool.Get();
        assetBundleCache.Init(assetBundleName, isResident, checkloop);
        // The entry is cached before the coroutine starts, so a request made during the load finds
        // it and acquires it instead of loading again.
        AddToCache(assetBundleCache);

        // Returns immediately; the entry handed back may still be loading, and the outcome arrives
        // through the failure and finish callbacks.
        StartCoroutine(assetBundleCache.LoadAssetBundleAsync(assetBundleName, isResident,
            LoadAssetBundleAyncFailed, LoadAssetBundleAyncFinished));

        return assetBundleCache;
    }

    void LoadAssetBundleAyncFailed(string assetBundleName)
    {
        if( Global.DEBUG )
        {
            Debug.LogWarning("Failed to load asset bundle: " + assetBundleName);
        }

        // Drops the entry from both collections and the pool, then records the name so both load
        // paths refuse it from now on.
        if (_assetBundleCacheDict.ContainsKey(assetBundleName))
        {
            AssetBundleCache assetBundleCache = null;
            _assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache);
            _assetBundleCacheDict.Remove(assetBundleName);
            _assetBundleCacheList.Remove(assetBundleName);

            _assetBundleCachePool.Release(assetBundleCache);
        }

        _failedList.Add(assetBundleName);
    }

    void LoadAssetBundleAyncFinished(AssetBundleCache assetBundleCache)
    {


    }

    void AddToCache(AssetBundleCache assetBundleCache)
    {
        string assetBundleName = assetBundleCache.AssetBundleName;
        // A name that is already cached is ignored, and the existing entry stays in place.
        if (_assetBundleCacheDict.ContainsKey(assetBundleName))
        {
            return;
        }

        _assetBundleCacheDict.Add(assetBundleName, assetBundleCache);
        // Guards against the list and the dictionary drifting apart by logging an error instead of
        // adding the name twice.
        if (_assetBundleCacheList.Contains(assetBundleName))
        {
            Debug.LogErrorFormat("already contains :{0} in _assetBundleCacheList", assetBundleName);
        }
        else
        {
            _assetBundleCacheList.Add(assetBundleName);
        }
    }

    /// <summary>
    /// Synchronous counterpart of LoadAssetBundleAsync: the same lookup and dependency walk, but
    /// each bundle is loaded before the call returns.
    /// </summary>
    public AssetBundleCache LoadAssetBundle(string assetBundleName)
    {
        assetBundleName = assetBundleName.ToLowerInvariant();
        if (string.IsNullOrEmpty(_assetBundleConfig.GetAssetBundleInfo(assetBundleName).name))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            }

            return null;
        }

        return RecursionLoadAssetFromLocalFile(assetBundleName, null);
    }

    AssetBundleCache RecursionLoadAssetFromLocalFile(string assetName, Dictionary<string, int> checkloop)
    {
        if (checkloop == null)
        {
            checkloop = new Dictionary<string, int>();
        }

        foreach (string str in _assetBundleManifest.GetDirectDependencies(assetName))
        {
            if (!checkloop.ContainsKey(str))
            {
                checkloop.Add(str, 1);
                RecursionLoadAssetFromLocalFile(str, checkloop);
            }
        }

        return LoadAssetBundleImpl(assetName, checkloop);
    }

    AssetBundleCache LoadAssetBundleImpl(string assetBundleName, Dictionary<string, int> checkloop)
    {
        if (_failedList.Contains(assetBundleName))
        {
            // do not load any more.
            return null;
        }

        AssetBundleInfo info = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);
        bool isResident = (info.miscFlag & (int)AssetBundleMiscFlag.Reside) != 0;

        AssetBundleCache assetBundleCache;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            // An entry that exists but has not finished loading, for example one with an async
            // load still pending, is loaded synchronously on that same entry instead of being
            // acquired; finished entries are acquired.
            if (!assetBundleCache.IsLoadFinished)
            {
                assetBundleCache.LoadAssetBundle(assetBundleName, isResident, LoadAssetBundleAyncFailed, LoadAssetBundleAyncFinished);
            }
            else
            {
                assetBundleCache.Acquire();
            }

            return assetBundleCache;
        }

        assetBundleCache = _assetBundleCachePool.Get();
        assetBundleCache.Init(assetBundleName, isResident, checkloop);
        AddToCache(assetBundleCache);
        assetBundleCache.LoadAssetBundle(assetBundleName, isResident, LoadAssetBundleAyncFailed, LoadAssetBundleAyncFinished);

        // If the load reports failure during this call, LoadAssetBundleAyncFailed has already
        // removed the entry and listed the name, so this check turns the failure into a null
        // result.
        if (_failedList.Contains(assetBundleName))
        {
            return null;
        }

        return assetBundleCache;
    }

    /// <summary>
    /// Tries each package in AllPackage order, joining StreamingAssetsPath, the package and the
    /// name with no separator added. For example, "root/" + "pkg/" + "ui" gives "root/pkg/ui". The
    /// first existing file wins; if none exists, the result is an empty string.
    /// </summary>
    public static string GetStreamingAssetsFullPath(string bundleName)
    {
        string path = ResourceManager.StreamingAssetsPath;

        foreach (string package in AvengersGameUpdateConfig.AllPackage)
        {
            string full = string.Format("{0}{1}{2}", path, package, bundleName);
            if (File.Exists(full))
            {
                return full;
            }
        }

        return string.Empty;
    }

    public string GetAssetBundleFullPath(string bundleName)
    {
        // The name mapping from ResourceManagerImpl takes priority; a null or empty result falls
        // back to StreamingAssetsPath_fb1.
        string bundlePath = Singleton<ResourceManagerImpl>.Instance.GetResourceFileName(bundleName);
        if (string.IsNullOrEmpty(bundlePath))
        {
            bundlePath = Path.Combine(ResourceManager.StreamingAssetsPath_fb1, bundleName);
        }
        return bundlePath;
    }

    public bool IsExistAssetBundle( string bundleName )
    {
        return this.HasBundle(bundleName);
    }

    /// <summary>
    /// True only when ResourceManagerImpl resolves a file name; the fallback path used by
    /// GetAssetBundleFullPath is not considered, so false does not mean LoadBundle will fail.
    /// </summary>
    bool HasBundle(string bundleName)
    {
        string bundlePath = Singleton<ResourceManagerImpl>.Instance.GetResourceFileName(bundleName);
        return !string.IsNullOrEmpty(bundlePath);
    }

    public AssetBundle LoadBundle(string bundleName)
    {
        string bundlePath = GetAssetBundleFullPath(bundleName);
        // The raw bundle is neither cached nor counted; the caller is responsible for unloading
        // it, as Init does.
        AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
        if (null == bundle)
        {
            // Logged regardless of Global.DEBUG, and the null is returned to the caller.
            Debug.LogError(string.Format("Failed to AssetBundle.LoadFromFile {0}!", bundlePath));
        }
        return bundle;
    }

    public void ReleaseAssetBundle(string assetBundleName)
    {
        assetBundleName = assetBundleName.ToLowerInvariant();
        if (string.IsNullOrEmpty(_assetBundleConfig.GetAssetBundleInfo(assetBundleName).name))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            }

            return;
        }

        ReleaseAssetBundel(assetBundleName);
    }

    /// <summary>
    /// Walks the whole dependency tree and releases each dependency before the bundle itself. The entries stay
    /// cached until Tick finds them expired.
    /// </summary>
    void ReleaseAssetBundel(string assetName)
    {
        string[] deps = _assetBundleManifest.GetDirectDependencies(assetName);
        
        Dictionary<string, int> checkloop = new Dictionary<string, int>();
        // Uses the same depth-first, visit-once order as loading, and the named bundle itself is
        // released last.
        foreach (string str in deps)
        {
            if (!checkloop.ContainsKey(str))
            {
                checkloop.Add(str, 1);
                ReleaseAssetBundleTree(str, checkloop);
            }
        }

        ReleaseAssetBundleImpl(assetName);
    }

    void ReleaseAssetBundleTree(string assetName, Dictionary<string, int> checkloop)
    {
        foreach (string str in _assetBundleManifest.GetDirectDependencies(assetName))
        {
            if (!checkloop.ContainsKey(str))
            {
                checkloop.Add(str, 1);
                ReleaseAssetBundleTree(str, checkloop);
            }
        }

        ReleaseAssetBundleImpl(assetName);
    }

    void ReleaseAssetBundleImpl(string assetBundleName)
    {
        AssetBundleCache assetBundleCache;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            // Names that are not cached, such as failed bundles, are skipped silently.
            assetBundleCache.Release();
        }

    }

    public void UnloadAssetBundleByPrefab(string prefabName)
    {
        string bundleName = string.Empty;

        ResourcePathConfig.ResourcePath resPath = ResourceManager.GetResourcePath(prefabName);
        // An empty name means the prefab has no ResourcePath; in that case only a debug warning is
        // logged.
        if (resPath.name != string.Empty)
        {
            bundleName = resPath.assetBundleName.ToLower();
            this.UnloadAssetBundle(bundleName);
        }
        else if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find ResourcePath for:{0}", prefabName));
        }
    }

    public void UnloadAssetBundle(string assetBundleName)
    {
        // The name is not lowercased here, so it must already match the lowercase key the load
        // paths store; UnloadAssetBundleByPrefab lowercases before calling.
        if (string.IsNullOrEmpty(_assetBundleConfig.GetAssetBundleInfo(assetBundleName).name))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            }

            return;
        }

        UnloadAssetBundel(assetBundleName);
    }

    void UnloadAssetBundel(string assetName)
    {
        string[] deps = _assetBundleManifest.GetDirectDependencies(assetName);

        Dictionary<string, int> checkloop = new Dictionary<string, int>();
        // Dependencies are released, and possibly evicted, before the bundle itself, with each one
        // visited once per call.
        foreach (string str in deps)
        {
            if (checkloop.ContainsKey(str))
            {
                continue;
            }
            checkloop.Add(str, 1);

            if( Global.LOG )
            {
                Debug.Log(string.Format("UnloadAssetBundel assetName:{0}, dependencies:{1}", assetName, str));
            }

            UnloadAssetBundleTree(str, checkloop);
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("UnloadAssetBundel assetName:{0}", assetName));
        }

        UnloadAssetBundleImpl(assetName);
    }

    void UnloadAssetBundleTree(string assetName, Dictionary<string, int> checkloop)
    {
        foreach (string str in _assetBundleManifest.GetDirectDependencies(assetName))
        {
            if (!checkloop.ContainsKey(str))
            {
                checkloop.Add(str, 1);
                UnloadAssetBundleTree(str, checkloop);
            }
        }

        UnloadAssetBundleImpl(assetName);
    }

    void UnloadAssetBundleImpl(string assetBundleName)
    {
        AssetBundleCache assetBundleCache ;
        if (!_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            return;
        }

        // Release comes first; the entry is evicted at once only if it is not resident and IsUsed
        // is false, instead of waiting for Tick. Otherwise it stays cached.
        assetBundleCache.Release();

        if (!assetBundleCache.IsResident && !assetBundleCache.IsUsed)
        {
            // Removed from both collections before Unload and the pool Release, as in Tick.
            _assetBundleCacheDict.Remove(assetBundleName);
            _assetBundleCacheList.Remove(assetBundleName);

            assetBundleCache.Unload();
            _assetBundleCachePool.Release(assetBundleCache);

		    if( Global.LOG )
		    {
			    Debug.Log(string.Format("Asset bundle {0} unload, left count: {1}.", assetBundleName, _assetBundleCacheList.Count));
		    }
        }
    }

    /// <summary>
    /// 返回AB:如果存在返回AB
    ///    不存在返回空
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    public AssetBundleCache FindAssetBundleCache(string assetBundleName)
    {
        // Returns a cached entry even if it is still loading, and does not Acquire it, so the
        // lookup leaves the entry's Acquire and Release calls untouched.
        assetBundleName = assetBundleName.ToLower();
        AssetBundleCache assetBundleCache = null;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            return assetBundleCache;
        }
        return null;
    }
}

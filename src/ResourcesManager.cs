/*
 * Acts as a single front for asset loading, periodic memory clearing and pooled spawning of
 * prefabs. Asset calls are forwarded to the one ResLoader built in InitResLoader. Spawn calls find
 * or load a prefab through that loader and hand it to a named SpawnPool held in _spawnPools. Names
 * passed to RegistSpawnPool are remembered, so when a level starts loading every live pool is
 * destroyed, and once it has loaded each registered name gets a fresh pool. resLoader is set only
 * when Init runs, which Awake does, and a repeating ClearMemory call then asks registered IResMgr
 * objects, the loader and AssetBundleManager1 to release unused assets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PathologicalGames;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

/// <summary>
/// ResourcesManager
/// </summary>
public class ResourcesManager : Singleton<ResourcesManager>
{
    /// <summary>
    /// Seconds between repeated ClearMemory calls, and the minimum gap AutoClearMemory keeps
    /// between clears.
    /// </summary>
    const int ClearMemorySpace = 60;
    /// <summary>
    /// 60 * 5 = 300 seconds. ClearMemory forces a GC.Collect only when more than this has passed
    /// since lastClearTime.
    /// </summary>
    const int GCSpace = ClearMemorySpace * 5;

    /// <summary>
    /// Builds the GameObject cache lazily on first access, so it is created and configured only
    /// once.
    /// </summary>
    public GameObjectResMgr GameObjResMgr
    {
        get
        {
            if (gameObjResMgr == null)
            {
                gameObjResMgr = new GameObjectResMgr();
                // Objects handed back to the cache are parked under this manager's transform and
                // deactivated. Those named "Item" also get their pivot reset to the centre (0.5,
                // 0.5).
                gameObjResMgr.Init(10, 10, 0, null, toRelease =>
                {
                    toRelease.transform.SetParent(this.transform);
                    toRelease.SetActive(false);
                    if (toRelease.name == "Item")
                    {
                        (toRelease.transform as RectTransform).pivot = Vector2.one * 0.5f;
                    }
                });
                // Registers the "Item" entry right after Init, so it exists before any caller asks
                // for it.
                gameObjResMgr.AddCacheGameObject("Item", 100);
            }
            return gameObjResMgr;
        }
    }
    private GameObjectResMgr gameObjResMgr;

    private ResLoader resLoader;
    private List<IResMgr> mgrs = new List<IResMgr>();
    private float lastClearTime = 0;

    /// <summary>
    /// Live pools by name. Every entry is destroyed and the map is emptied when a level starts
    /// loading.
    /// </summary>
    Dictionary<string, SpawnPool> _spawnPools = new Dictionary<string, SpawnPool>();
    /// <summary>
    /// Names to rebuild after each level load. Only the keys are read; the stored value is always
    /// 0.
    /// </summary>
    Dictionary<string, int> _registedSpawnPools = new Dictionary<string, int>();

    protected override void Awake()
    {
        base.Awake();
        Init();

        var levelLoader = Singleton<LevelLoader>.Instance;
        // Unload destroys the pools before the new level loads, and the loaded event rebuilds the
        // registered ones.
        levelLoader.LevelStartLoadEvent += OnLevelUnload;
        levelLoader.LevelLoadedEvent += OnLevelLoaded;
    }

    protected override void OnDestroy()
    {
        var levelLoader = Singleton<LevelLoader>.Instance;
        // The LevelLoader instance can already be gone when this object is destroyed, so handlers
        // are removed only when it is non-null.
        if (levelLoader != null)
        {
            levelLoader.LevelStartLoadEvent -= OnLevelUnload;
            levelLoader.LevelLoadedEvent -= OnLevelLoaded;
        }
    }

    void OnLevelUnload()
    {
        var poolManager = Singleton<PoolManager>.Instance;
        foreach (var item in _spawnPools)
        {
            // Pools are destroyed through PoolManager by name, and then the whole map is cleared
            // so later lookups create new pools.
            poolManager.Destroy(item.Key);
        }

        _spawnPools.Clear();
    }

    void OnLevelLoaded()
    {
        // Only registered names are rebuilt. Pools created on demand by GetSpawnPool come back
        // only when they are next requested.
        foreach (var pool in _registedSpawnPools)
        {
            CreateSpawnPool(pool.Key);
        }
    }

    public void Init()
    {
        InitResLoader();

        // Unity calls the method by its name string, first after 60 s and then every 60 s, so
        // renaming ClearMemory stops the sweep without any compile error.
        InvokeRepeating("ClearMemory", ClearMemorySpace, ClearMemorySpace);
    }

    public void InitResLoader()
    {
        if (AppConst.IsReleaseVer)
        {
            resLoader = new RuntimeResLoader();
        }
        else
        {
            // Outside a release build no bundle is set up, so each asset comes from Resources.
            resLoader = new RuntimeResLoader();
        }
        resLoader.Init();
    }

    public void RegisterMgr(IResMgr mgr)
    {
        // Duplicates are ignored, so each manager is asked once per sweep and is removed by a
        // single UnRegisterMgr.
        if (!mgrs.Contains(mgr))
        {
            mgrs.Add(mgr);
        }
    }

    public void UnRegisterMgr(IResMgr mgr)
    {
        if (mgrs.Contains(mgr))
        {
            mgrs.Remove(mgr);
        }
    }

    public void UnLoadUnUseAssetAndAssetBundle()
    {
        // Managers are swept first, then the loader, then the asset bundles.
        for (int i = 0; i < mgrs.Count; i++)
        {
            mgrs[i].UnLoadUnUseAsset();
        }
        resLoader.UnLoadUnUseAsset();
        Singleton<AssetBundleManager1>.Instance.UnLoadUnUseAssetBundles();
    }

    public void ClearFailedMap()
    {
        for (int i = 0; i < mgrs.Count; i++)
        {
            mgrs[i].ClearFailedMap();
        }
        resLoader.ClearFailedMap();
        Singleton<AssetBundleManager1>.Instance.ClearFailedMap();
    }

    public T LoadAsset<T>(string assetName) where T : Object
    {
        return resLoader.LoadAsset<T>(assetName);
    }

    public bool LoadAssetAsyn<T>(string assetName, UnityAction<string, T, object> callBack, object param = null) where T : Object
    {
        return resLoader.LoadAssetAsyn<T>(assetName, callBack, param);
    }

    public bool PreLoadAssetAsyn<T>(string assetName) where T : Object
    {
        return resLoader.PreLoadAssetAsyn<T>(assetName);
    }

    public bool PreLoadAsset<T>(string assetName) where T : Object
    {
        return resLoader.PreLoadAsset<T>(assetName);
    }

    public bool IsFinishLoad(string assetName)
    {
        return resLoader.IsFinishLoad(assetName);
    }

    /// <summary>
    /// Returns only what the loader already holds and never starts a load. Spawn and the PreSpawn
    /// methods fall back to LoadAsset when this returns null.
    /// </summary>
    T FindAsset<T>(string assetName) where T : Object
    {
        return resLoader.FindAsset<T>(assetName);
    }

    T GetAsset<T>(string assetName) where T : Object
    {
        return resLoader.GetAsset<T>(assetName);
    }

    /// <summary>
    /// Turns a loaded asset into the requested type, with an example asking for Transform. If the
    /// asset is already a Transform it is returned as is. If the asset is a GameObject, its
    /// Transform component is returned. Anything else returns null, with a warning in DEBUG builds.
    /// </summary>
    public static T GetComponentFromAsset<T> (Object srcAsset) where T : Object
    {
        var converted = srcAsset as T;
        if (converted != null)
        {
            return converted;
        }

        // Reaching here with T as GameObject means the cast above already failed, so this branch
        // returns null as well.
        var isAsUsedGameObjet = typeof(T) == typeof(GameObject);
        if (isAsUsedGameObjet)
        {
            return srcAsset as T;
        }

        var gameObject = srcAsset as GameObject;
        if (gameObject != null)
        {
            return gameObject.GetComponent<T>();
        }

        if (Global.DEBUG && srcAsset != null)
        {
            Debug.LogWarningFormat("load asset failed:{0}", srcAsset.name);
        }

        return srcAsset as T;
    }

   public static T CreateInstance<T>(T prefab) where T : Object
    {
        return GameObject.Instantiate<T>(prefab);
    }

    public bool HaveAsset(string assetName)
    {
        return resLoader.HaveAsset(assetName);
    }

    public void UnloadAsset(string assetName)
    {
        resLoader.UnLoadAsset(assetName);
    }

    /// <summary>
    /// Skips the clear when the last one was under 60 s ago. For example, a last clear at 100 and a
    /// time of 130 returns early, while a time of 160 unloads and stamps 160. It shares
    /// lastClearTime with ClearMemory.
    /// </summary>
    protected void AutoClearMemory()
    {
        if (Time.time - lastClearTime < ClearMemorySpace)
        {
            return;
        }

        Resources.UnloadUnusedAssets();
        lastClearTime = Time.time;
        if (Global.LOG)
        {
            Debug.LogFormat("AutoClearMemory:{0}", Time.time);
        }
    }

    public void ClearMemory()
    {
        // Runs the manager, loader and bundle release first, then unloads unused assets.
        UnLoadUnUseAssetAndAssetBundle();
        Resources.UnloadUnusedAssets();
        // For example, a lastClearTime of 0 and a time of 360 gives 360 > 300, so a collection
        // runs. The stamp is updated afterwards on every call.
        if (Time.time - lastClearTime > GCSpace)
        {
            System.GC.Collect();
        }

        lastClearTime = Time.time;
        if (Global.LOG)
        {
            Debug.LogFormat("ClearMemory:{0}", Time.time);
        }
    }

    /// <summary>
    /// The prefab comes from the loader's held assets, or else from a synchronous load, and null is
    /// returned if neither finds it. The pool for poolName is created on demand.
    /// </summary>
    public Transform Spawn(string poolName, string assetName, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var prefab = FindAsset<Transform>(assetName);
        if (prefab == null)
        {
            prefab = LoadAsset<Transform>(assetName);
        }

        if (prefab == null)
        {
            return null;
        }

        var pool = GetSpawnPool(poolName);
        return pool.Spawn(prefab, position, rotation, parent);
    }

    public void DespawnAll(string poolName, string assetName)
    {
        // Uses FindSpawnPool rather than GetSpawnPool, so a missing pool is reported instead of
        // created.
        var pool = FindSpawnPool(poolName);
        if (pool == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("SpawnPool {0} already destroyed!", poolName));
            }
            return;
        }
        pool.DespawnAllInstance(assetName);
    }

    public void Despawn(string poolName, Transform instance)
    {
        // GetSpawnPool creates an empty pool when none exists. The IsSpawned check keeps the pool
        // from despawning an instance it did not spawn.
        var pool = GetSpawnPool(poolName);
        if (pool.IsSpawned(instance))
        {
            pool.Despawn(instance);
        }
    }

	public int DespawnEx(string poolName, Transform instance)
	{
		var pool = GetSpawnPool(poolName);
		if (pool.IsSpawned(instance))
		{
			// Passes back the pool's own result, and 0 is returned when this pool did not spawn
			// the instance.
			return pool.DespawnEx(instance);
		}

		return 0;
	}

    /// <summary>
    /// Never loads anything. Each missing link (the pool, the held asset, its Transform or its
    /// prefab pool) yields 0.
    /// </summary>
    public int GetSpawnedCount(string poolName, string assetName)
    {
        var pool = FindSpawnPool(poolName);
        if (pool == null)
        {
            return 0;
        }

        Object asset = FindAsset<Object>(assetName);
        if (asset == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Prefab {0} not loaded!", assetName));
            }
            return 0;
        }

        var prefab = GetComponentFromAsset<Transform>(asset as Object);
        if ( prefab == null)
        {
            return 0;
        }

        var prefabPool = pool.GetPrefabPool(prefab);
        if (prefabPool == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Prefab pool {0} not exist.", assetName));
            }

            return 0;
        }

        return prefabPool.SpawnedCount;
    }

    public bool IsSpawned(string poolName, Transform instance)
    {
        var pool = FindSpawnPool(poolName);
        if (pool == null)
        {
            return false;
        }

        return pool.IsSpawned(instance);
    }

    /// <summary>
    /// True only when the pool, the held asset and its prefab pool all exist and the prefab pool's
    /// totalCount is non-zero.
    /// </summary>
    public bool IsPreSpawned(string poolName, string assetName)
    {
        var pool = FindSpawnPool(poolName);
        if (pool == null)
        {
            return false;
        }

        Object asset = FindAsset<Object>(assetName);
        if (asset == null)
        {
            return false;
        }

        var prefab = GetComponentFromAsset<Transform>(asset as Object);
        if (prefab == null)
        {
            return false;
        }

        var prefabPool = pool.GetPrefabPool(prefab);
        if (prefabPool == null)
        {
            return false;
        }

        return prefabPool.totalCount != 0;
    }

    /// <summary>
    /// An existing prefab pool gets PreloadAmount set through the property. A new one gets the
    /// preloadAmount field set before CreatePrefabPool registers it with the pool.
    /// </summary>
    public void PreSpawn(string poolName, string assetName, int preloadCount)
    {
        var prefab = FindAsset<Transform>(assetName);
        if (prefab == null)
        {
            prefab = LoadAsset<Transform>(assetName);
        }

        if (prefab == null)
        {
            return;
        }
        var pool = GetSpawnPool(poolName);
        var prefabPool = pool.GetPrefabPool(prefab);
        if (prefabPool != null)
        {
            prefabPool.PreloadAmount = preloadCount;
        }
        else
        {
            prefabPool = new PrefabPool(prefab.transform);
            prefabPool.preloadAmount = preloadCount;
            pool.CreatePrefabPool(prefabPool);
        }
    }

    /// <summary>
    /// Same steps as PreSpawn, but the pooled prefab is the transform of a loaded ActorTextures
    /// component. An empty name returns before any lookup.
    /// </summary>
    public void PreSpawnTexture(string poolName, string assetName, int preloadCount)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        var actorTexture = FindAsset<ActorTextures>(assetName);
        if (actorTexture == null)
        {
            actorTexture = LoadAsset<ActorTextures>(assetName);
        }

        if (actorTexture == null)
        {
            return;
        }

        var pool = GetSpawnPool(poolName);
        var prefabPool = pool.GetPrefabPool(actorTexture.transform);

        if (prefabPool != null)
        {
            prefabPool.PreloadAmount = preloadCount;
        }
        else
        {
            prefabPool = new PrefabPool(actorTexture.transform);
            prefabPool.preloadAmount = preloadCount;
            pool.CreatePrefabPool(prefabPool);
        }
    }

    /// <summary>
    /// Same steps as PreSpawnTexture, keyed on the transform of a loaded ActorAnimations component.
    /// </summary>
    public void PreSpawnAnimation(string poolName, string assetName, int preloadCount)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        var actorAnimation = FindAsset<ActorAnimations>(assetName);
        if (actorAnimation == null)
        {
            actorAnimation = LoadAsset<ActorAnimations>(assetName);
        }

        if (actorAnimation == null)
        {
            return;
        }

        var pool = GetSpawnPool(poolName);
        var prefabPool = pool.GetPrefabPool(actorAnimation.transform);

        if (prefabPool != null)
        {
            prefabPool.PreloadAmount = preloadCount;
        }
        else
        {
            prefabPool = new PrefabPool(actorAnimation.transform);
            prefabPool.preloadAmount = preloadCount;
            pool.CreatePrefabPool(prefabPool);
        }
    }

    /// <summary>
    /// Registering a name that is already present only warns in DEBUG builds. A new name is
    /// remembered and its pool is created at once.
    /// </summary>
    public void RegistSpawnPool(string poolName)
    {
        if (_registedSpawnPools.ContainsKey(poolName))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Spawn pool: {0} already rigistered!", poolName));
            }

            return;
        }

        _registedSpawnPools.Add(poolName, 0);

        CreateSpawnPool(poolName);
    }

    public SpawnPool FindSpawnPool (string poolName)
    {
        SpawnPool pool;
        if (!_spawnPools.TryGetValue(poolName, out pool))
        {
            return null;
        }

        return pool;
    }

    /// <summary>
    /// Unlike FindSpawnPool, this never returns null for a missing name; it creates the pool.
    /// </summary>
    SpawnPool GetSpawnPool (string poolName)
    {
        SpawnPool pool;
        if (!_spawnPools.TryGetValue(poolName, out pool))
        {
            return CreateSpawnPool(poolName);
        }

        return pool;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must only run for a name with no live pool
    /// in _spawnPools.
    /// </summary>
    SpawnPool CreateSpawnPool(string poolName)
    {
        var pool = SpawnPoolsDict.Create(poolName);
        // Keeps the pool alive across scene loads. Pools are instead removed explicitly in
        // OnLevelUnload.
        pool.dontDestroyOnLoad = true;
        _spawnPools.Add(poolName, pool);

        if (Global.LOG)
        {
            Debug.LogFormat("Create SpwanPool： {0}", poolName);
        }

        return pool;
    }

   
}

/*
 * Loads prefabs and other assets by name, either from asset bundles that LoadAssetBundle decrypts
 * with AES or from Resources. Loaded objects are cached in _prefabDict and failed names are kept
 * in _failedDict so they are not retried. The class also manages named spawn pools for instancing.
 * Async requests wait in three priority queues that Update advances each frame, and a synchronous
 * load of a queued name completes that request instead of starting another. On level unload the
 * queues, cache and pools are cleared, and registered pools are rebuilt after the next level
 * loads. Static helpers read, write, copy and delete files under the persistent data folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
using System.Security.Cryptography;
using PathologicalGames;
using System.IO;

public class ResourceManager : Singleton<ResourceManager>
{
	private bool _allowDestroyPersistPool = false;
	#region Fields & Properities

	private static string s_persistentDataPath = null;
	private static string s_streamingAssetsPath = null;
	private static string s_streamingAssetsPath_fb1;
	private static string s_dataPath = null;

	const int TMP_BUFFER_SIZE = 4096;

	/// <summary>
	/// Built once, lazily; the trailing slash lets callers append a relative path directly, as
	/// LoadTextFile and DeleteFile do.
	/// </summary>
	public static string PersistentDataPath
	{
		get
		{
			if (s_persistentDataPath == null)
			{
				s_persistentDataPath = Application.persistentDataPath + "/GameData/";
			}
			return s_persistentDataPath;
		}
	}
	public static string DataPath
	{
		get
		{
			if (s_dataPath == null)
			{
				s_dataPath = Application.dataPath;
			}
			return s_dataPath;
		}
	}
	public static string StreamingAssetsPath
	{
		get
		{
			if (s_streamingAssetsPath == null)
			{
				s_streamingAssetsPath = Application.streamingAssetsPath + "/AssetBundles/";
			}
			return s_streamingAssetsPath;
		}
	}

	public static string StreamingAssetsPath_fb1
	{
		get
		{
			if (s_streamingAssetsPath_fb1 == null)
			{
				s_streamingAssetsPath_fb1 = StreamingAssetsPath + AvengersGameUpdateConfig.FB1;
			}
			return s_streamingAssetsPath_fb1;
		}
	}

	public ObjectPool<PrefabRequest> PrefabRequestPool
	{
		get
		{
			return _prefabRequestPool;
		}
	}
	#endregion
	#region Init
	/// <summary>
	/// Filled from the AssetBundleConfig in Init and handed to the AES decryptor in
	/// LoadAssetBundle.
	/// </summary>
	private byte[] _key;
	private byte[] _iv;
	/// <summary>
	/// Names registered through RegistSpawnPool. Clear keeps them, unlike _spawnPools, so
	/// OnLevelLoaded can recreate their pools.
	/// </summary>
	private Dictionary<string, int> _registedSpawnPools = new Dictionary<string, int>(); //all registed spawn pools
	private Dictionary<string, SpawnPool> _spawnPools = new Dictionary<string, SpawnPool>(); //all spawn pools

	private Dictionary<string, UnityEngine.Object> _prefabDict = new Dictionary<string, UnityEngine.Object>();//all loaded prefabs
	/// <summary>
	/// A name here is refused by every LoadPrefab and LoadPrefabAsync entry point; nothing in this
	/// class removes it, and Clear leaves it in place.
	/// </summary>
	private Dictionary<string, int> _failedDict = new Dictionary<string, int>();//all failed prefab name

	private ObjectPool<PrefabRequest> _prefabRequestPool = new ObjectPool<PrefabRequest>(null, l => l.Clear());//pool for prefab request

	public float maxLoadTimePerFrame = 0.2f;

	/// <summary>
	/// Indexed by (int)ResourcePriority, one queue each for High, Normal and Low.
	/// </summary>
	private PrefabRequestList[] _prefabRequestList = new PrefabRequestList[3];

	/// <summary>
	/// Subscribes to the level loader so a level change clears caches and queues before loading and
	/// rebuilds registered pools afterwards. Init then installs bundle decryption.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//初始化分发队列
		_prefabRequestList[(int)ResourcePriority.High] = new PrefabRequestList(1);
		_prefabRequestList[(int)ResourcePriority.Normal] = new PrefabRequestList(2);
		_prefabRequestList[(int)ResourcePriority.Low] = new PrefabRequestList(7);

		LevelLoader lm = Singleton<LevelLoader>.Instance;
		lm.LevelStartLoadEvent += this.OnLevelUnload;
		lm.LevelLoadedEvent += OnLevelLoaded;

		_allowDestroyPersistPool = Singleton<MemoryManager>.Instance.EnableOptimize;

		Init();
	}

	protected override void OnDestroy()
	{
		LevelLoader lm = Singleton<LevelLoader>.Instance;

		if (lm != null)
		{
			lm.LevelStartLoadEvent -= OnLevelUnload;
			lm.LevelLoadedEvent -= OnLevelLoaded;
		}

		base.OnDestroy();
	}
	#endregion

	#region Level Load
	private void OnLevelUnload()
	{
		Clear();
	}

	/// <summary>
	/// Pending requests are cancelled, cached prefab references are forgotten, and every live spawn
	/// pool is destroyed through the pool manager.
	/// </summary>
	private void Clear()
	{
		CancelLoadingList();

		_prefabDict.Clear();

		PoolManager pm = Singleton<PoolManager>.Instance;
		foreach (var kvp in _spawnPools)
		{
			pm.Destroy(kvp.Key);
		}
		_spawnPools.Clear();
	}

	private void OnLevelLoaded()
	{
		foreach (var kvp in _registedSpawnPools)
		{
			CreateSpawnPool(kvp.Key);
		}
	}
	#endregion

	#region Load & Unload
	/// <summary>
	/// The short-circuit keeps strict priority. Normal is updated only when High reports an empty
	/// queue, and Low only when both do. Example: one High request still loading means Normal and
	/// Low wait this frame.
	/// </summary>
	private void Update()
	{
		if (this.UpdateAsyncLoadingList(ResourcePriority.High) == 0
			&& this.UpdateAsyncLoadingList(ResourcePriority.Normal) == 0)
		{
			this.UpdateAsyncLoadingList(ResourcePriority.Low);
		}
	}

	/// <summary>
	/// The first CurLoadingCount entries are the requests in flight. Step one starts queued
	/// requests until MaxAsyncLoadCount are in flight. Step two polls in-flight requests and
	/// finishes completed ones; finishing removes the entry, so idx only advances past unfinished
	/// ones. Example: max 2, three queued and none started, so indexes 0 and 1 start and the third
	/// waits. The return value is what is left, so 0 means empty.
	/// </summary>
	private int UpdateAsyncLoadingList(ResourcePriority priority)
	{
		PrefabRequestList pList = this.GetLoadingList(priority);
		List<PrefabRequest> loadingList = pList.List;
		int count = loadingList.Count;
		if (count == 0)
		{
			return 0;
		}
		int startIdx = pList.CurLoadingCount;
		int endIdx = Mathf.Min(pList.MaxAsyncLoadCount, count);
		for (int i = startIdx; i < endIdx; ++i)
		{
			loadingList[i].StartLoadAsync();
			++pList.CurLoadingCount;
		}

		int idx = 0;
		for (int i = 0; i < pList.CurLoadingCount; ++i)
		{
			PrefabRequest pr = loadingList[idx];
			if (pr.UpdateLoadAsync())
			{
				this.FinishPrefabRequest(priority, idx, false);
			}
			else
			{
				++idx; //finish 后不自增
			}
		}
		return loadingList.Count;
	}

	/// <summary>
	/// The caller supplies path and bundle. A cached name calls back synchronously and returns
	/// true; a failed name returns false with no callback. A queued name whose priority is at least
	/// this one by enum value gets this callback and param in place of the old ones. Otherwise the
	/// old request is cancelled and a new one is queued here.
	/// </summary>
	public bool LoadPrefabAsync<T>(string path, string assetBundleName, string prefabName, ResourcePriority priority = ResourcePriority.Normal
		, bool isCritical = false, Callback<UnityEngine.Object, object> callback = null, object param = null, bool isLoadAssetBundleAync = false)
		where T : UnityEngine.Object
	{
		if (this.IsInFailedList(prefabName))
		{
			return false;
		}

		UnityEngine.Object prefabObj = null;
		if (_prefabDict.TryGetValue(prefabName, out prefabObj))
		{
			if (callback != null)
			{
				callback(prefabObj, param);
			}
			return true;
		}

		//在加载队列中 改变回调函数 避免重复加载
		ResourcePriority pri;
		int index;
		this.FindInLoadingList(prefabName, out pri, out index);
		if (index != -1)
		{
			if (pri >= priority)
			{
				this.UpdateLoadingFinishCallBack(index, pri, isCritical, callback, param);
				return true;
			}
			else
			{
				this.CancelLoadingRequest(pri, index);
			}
		}

		PrefabRequest pr = _prefabRequestPool.Get();
		pr.Init(path, assetBundleName, prefabName, typeof(T), isCritical, callback, param, isLoadAssetBundleAync);
		this.GetLoadingList(priority).List.Add(pr);
		return true;
	}

	/// <summary>
	/// Path and bundle come from the resource path config, and a name missing there is recorded as
	/// failed. When PrefabRequest.Init reports the asset already available, the request finishes at
	/// once, so the callback can run before this returns.
	/// </summary>
	public bool LoadPrefabAsync<T>(string prefabName, ResourcePriority priority = ResourcePriority.High
		, bool isCritical = false, Callback<UnityEngine.Object, object> callback = null, object param = null, bool isLoadAssetBundleAync = false,bool isLoadWhenInit=false)
		where T : UnityEngine.Object
	{
		//已find过，但失败
		if (this.IsInFailedList(prefabName))
		{
			return false;
		}

		UnityEngine.Object prefabObj = null;
		if (_prefabDict.TryGetValue(prefabName, out prefabObj))
		{
			if (callback != null)
			{
				callback(prefabObj, param);
			}
			return true;
		}

		//在加载队列中 改变回调函数 避免重复加载		
		ResourcePriority pri;
		int index;
		this.FindInLoadingList(prefabName, out pri, out index);
		if (index != -1)
		{
			if (pri >= priority)
			{
				this.UpdateLoadingFinishCallBack(index, pri, isCritical, callback, param);
				return true;
			}
			else
			{
				this.CancelLoadingRequest(pri, index);
			}
		}

		ResourcePathConfig.PathConfig pathCfg = Singleton<ConfigManager>.Instance.ResourcePath.Path;
		ResourcePathConfig.ResourcePath resCfg = pathCfg.GetResourcePath(prefabName);
		if (resCfg.name == string.Empty)
		{
			OnLoadPrefabFailed(prefabName);
			return false;
		}
		string resPath = pathCfg.GetPath(resCfg);

		PrefabRequest pr = _prefabRequestPool.Get();
		bool immediateFinish = pr.Init(resPath, resCfg.assetBundleName, prefabName, typeof(T), isCritical, callback, param, isLoadAssetBundleAync, isLoadWhenInit);

		List<PrefabRequest> list = this.GetLoadingList(priority).List;
		list.Add(pr);

		//如果资源已经加载 立即加载
		if (immediateFinish)
		{
			this.FinishPrefabRequest(priority, list.Count - 1);
		}

		return true;
	}


	/// <summary>
	/// Three-argument callback variant, stored as callback1; it always passes true for the last two
	/// Init flags. PreSpawnSync uses it to carry pool name and count.
	/// </summary>
	public bool LoadPrefabAsync<T>(string prefabName,
		Callback<UnityEngine.Object, object, object> callback, object param, object param1,
		ResourcePriority priority = ResourcePriority.High, bool isCritical = false)
		where T : UnityEngine.Object
	{
		//已find过，但失败
		if (this.IsInFailedList(prefabName))
		{
			return false;
		}

		UnityEngine.Object prefabObj = null;
		if (_prefabDict.TryGetValue(prefabName, out prefabObj))
		{
			if (callback != null)
			{
				callback(prefabObj, param, param1);
			}
			return true;
		}

		//在加载队列中 改变回调函数 避免重复加载		
		ResourcePriority pri;
		int index;
		this.FindInLoadingList(prefabName, out pri, out index);
		if (index != -1)
		{
			if (pri >= priority)
			{
				this.UpdateLoadingFinishCallBack(index, pri, isCritical, callback, param, param1);
				return true;
			}
			else
			{
				this.CancelLoadingRequest(pri, index);
			}
		}

		ResourcePathConfig.PathConfig pathCfg = Singleton<ConfigManager>.Instance.ResourcePath.Path;
		ResourcePathConfig.ResourcePath resCfg = pathCfg.GetResourcePath(prefabName);
		if (resCfg.name == string.Empty)
		{
			OnLoadPrefabFailed(prefabName);
			return false;
		}
		string resPath = pathCfg.GetPath(resCfg);

		PrefabRequest pr = _prefabRequestPool.Get();
		bool immediateFinish = pr.Init(resPath, resCfg.assetBundleName, prefabName, typeof(T), isCritical, callback, param, param1, true, true);

		List<PrefabRequest> list = this.GetLoadingList(priority).List;
		list.Add(pr);

		//如果资源已经加载 立即加载
		if (immediateFinish)
		{
			this.FinishPrefabRequest(priority, list.Count - 1);
		}

		return true;
	}

	/// <summary>
	/// Synchronous lookup order: cache, then a queued request forced to finish now, which also
	/// fires its callbacks, then a direct Load. A loaded result is cached, and a null result marks
	/// the name failed.
	/// </summary>
	public T LoadPrefab<T>(string path, string assetBundleName, string prefabName, bool isFourceSync = false)
		where T : UnityEngine.Object
	{
		if (this.IsInFailedList(prefabName))
		{
			return null;
		}
		UnityEngine.Object prefab = this.GetPrefab(prefabName);
		if (prefab != null)
		{
			return GetPrefabEx<T>(prefab);
		}

		ResourcePriority pri;
		int index;
		this.FindInLoadingList(prefabName, out pri, out index);
		if (index != -1)
		{
			prefab = this.FinishPrefabRequest(pri, index, true);
			return GetPrefabEx<T>(prefab);
		}
		prefab = this.Load<T>(path, assetBundleName, prefabName);
		if (prefab == null)
		{
			this.OnLoadPrefabFailed(prefabName);
		}
		else
		{
			this.AddToPrefabDict(prefabName, prefab);
		}

		return prefab as T;
	}

	/// <summary>
	/// Same order as the other overload, with path and bundle taken from the config; the bundle
	/// name is lower-cased before Load.
	/// </summary>
	public T LoadPrefab<T>(string prefabName, bool isFromCache = false)
		where T : UnityEngine.Object
	{
		if (this.IsInFailedList(prefabName))
		{
			return null;
		}
		UnityEngine.Object prefab = this.GetPrefab(prefabName);
		if (prefab != null)
		{
			return GetPrefabEx<T>(prefab);
		}

		ResourcePriority pri;
		int index;
		this.FindInLoadingList(prefabName, out pri, out index);
		if (index != -1)
		{
			prefab = this.FinishPrefabRequest(pri, index, true);
			return GetPrefabEx<T>(prefab);
		}

		ResourcePathConfig.PathConfig pathCfg = Singleton<ConfigManager>.Instance.ResourcePath.Path;
		ResourcePathConfig.ResourcePath resCfg = GetResourcePath(prefabName);
		if (resCfg.name != string.Empty)
		{
			string path = pathCfg.GetPath(resCfg);
			string bundleName = resCfg.assetBundleName.ToLower();
			prefab = this.Load<T>(path, bundleName, prefabName);
			if (prefab == null)
			{
				OnLoadPrefabFailed(prefabName);
			}
			else
			{
				AddToPrefabDict(prefabName, prefab);
			}
		}
		else
		{
			OnLoadPrefabFailed(prefabName);
		}

		return prefab as T;

	}

	/// <summary>
	/// A T is returned as is. When T is GameObject, a failed cast stays null. Otherwise a
	/// GameObject yields its T component, so a GameObject prefab asked for as Transform returns its
	/// Transform.
	/// </summary>
	public static T GetPrefabEx<T>(UnityEngine.Object srcPrefab) where T : UnityEngine.Object
	{
		T rt = srcPrefab as T;

		if (rt != null)
		{
			return rt;
		}

		bool isWindows = (typeof(T) == typeof(GameObject));

		if (isWindows)
		{
			return srcPrefab as T;
		}

		GameObject go = srcPrefab as GameObject;
		if (go != null)
		{
			return go.GetComponent<T>();
		}
		if (Global.DEBUG && srcPrefab != null)
		{
			Debug.LogWarningFormat("load Prefab failed:{0}", srcPrefab.name);
		}
		return srcPrefab as T;
	}

	/// <summary>
	/// The first object stored under a name stays; later adds for the same name are ignored.
	/// </summary>
	private void AddToPrefabDict(string prefabName, UnityEngine.Object prefab)
	{
		if (_prefabDict.ContainsKey(prefabName))
		{
			if (Global.DEBUG)
			{
				Debug.LogFormat("_prefabDict already Contains:{0}", prefabName);
			}
			return;
		}
		_prefabDict.Add(prefabName, prefab);


	}

	private void RemoveFromPrefabDict(string prefabName)
	{
		_prefabDict.Remove(prefabName);
	}

	public static ResourcePathConfig.ResourcePath GetResourcePath(string prefabName)
	{
		return Singleton<ConfigManager>.Instance.ResourcePath.Path.GetResourcePath(prefabName);
	}

	/// <summary>
	/// True only when the name is in the path config and its lower-cased bundle exists; an asset
	/// that Load would find through Resources still reports false.
	/// </summary>
	public static bool HasResource(string prefabName)
	{
		ResourcePathConfig.ResourcePath resCfg = GetResourcePath(prefabName);

		string bundleName = string.Empty;
		if (string.IsNullOrEmpty(resCfg.name))
		{
			return false;
		}

		bundleName = resCfg.assetBundleName.ToLower();

		return Singleton<AssetBundleManager>.Instance.IsExistAssetBundle(bundleName);
	}

	/// <summary>
	/// The asset is taken out of the cache and unloaded after its text is read, so each call loads
	/// it again.
	/// </summary>
	public string LoadTextAsset(string textName)
	{
		TextAsset asset = LoadPrefab<TextAsset>(textName);

		if (asset == null)
		{
			return string.Empty;
		}
		RemoveFromPrefabDict(textName);

		string text = asset.text;

		Resources.UnloadAsset(asset);

		return text;
	}
	private string ShortenBundleNameEx(string bundleName, string longFx, string fx)
	{

		if (bundleName.Contains(longFx))
		{
			bundleName = bundleName.Replace(longFx, fx);
		}

		return bundleName;

	}

	/// <summary>
	/// Skips the prefab cache and the failure list. The bundle is released right after the
	/// synchronous load, matching the LoadAssetBundle call, and the result is null when the bundle
	/// is unknown.
	/// </summary>
	public UnityEngine.Texture LoadTextureAsset(string assetName, string assetBundleName,bool isAddAyncTask=true)
	{
		Texture tex = null;
		assetBundleName = assetBundleName.ToLowerInvariant();
		AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;
		bool exist = abm.HasAssetBundle(assetBundleName);

		if (exist)
		{
			AssetBundleCache ab = Singleton<AssetBundleManager>.Instance.LoadAssetBundle(assetBundleName);
			if (ab != null)
			{
				tex = ab.LoadAssetSync<Texture>(assetName, isAddAyncTask);
			}
			Singleton<AssetBundleManager>.Instance.ReleaseAssetBundle(assetBundleName);
		}
		else if (Global.DEBUG)
		{
			Debug.LogWarningFormat("assetName:{0} assetBundleName:{1} not exist", assetName, assetBundleName);
		}

		return tex;
	}

	public UnityEngine.AnimationClip LoadAnimationClipAsset(string assetName, string assetBundleName,bool isAddAyncTask=true)
	{
		AnimationClip clip = null;
		assetBundleName = assetBundleName.ToLowerInvariant();
		AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;
		bool exist = abm.HasAssetBundle(assetBundleName);

		if (exist)
		{
			AssetBundleCache ab = Singleton<AssetBundleManager>.Instance.LoadAssetBundle(assetBundleName);
			if (ab != null)
			{
				clip = ab.LoadAssetSync<AnimationClip>(assetName, isAddAyncTask);
			}
			Singleton<AssetBundleManager>.Instance.ReleaseAssetBundle(assetBundleName);
		}
		else if (Global.DEBUG)
		{
			Debug.LogWarningFormat("assetName:{0} assetBundleName:{1} not exist", assetName, assetBundleName);
		}

		return clip;
	}

	/// <summary>
	/// Bundle first: when the lower-cased bundle is known, the asset comes from it, converted by
	/// GetPrefabEx, and the bundle is released again. Only when no such bundle exists does it fall
	/// back to Resources.Load at path + prefabName.
	/// </summary>
	public T Load<T>(string path, string assetBundleName, string prefabName) where T : UnityEngine.Object
	{
		T t = null;
		assetBundleName = assetBundleName.ToLowerInvariant();
		AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;

		bool exist = abm.HasAssetBundle(assetBundleName);

		if (exist)
		{
			AssetBundleCache ab = Singleton<AssetBundleManager>.Instance.LoadAssetBundle(assetBundleName);
			if (ab != null)
			{
				UnityEngine.Object obj = ab.LoadAssetSync(prefabName);
				t = GetPrefabEx<T>(obj);
				if (t == null)
				{
					if (Global.DEBUG)
					{
						Debug.LogWarningFormat("failed to load prefab:{0} from gameObject bundelName:{1}", prefabName, assetBundleName);
					}
				}
			}

			Singleton<AssetBundleManager>.Instance.ReleaseAssetBundle(assetBundleName);
		}
		else
		{
			string resourcePath = path + prefabName;
			t = Resources.Load<T>(resourcePath);
		}

		return t;
	}

	/// <summary>
	/// For a component T, Instantiate clones the whole GameObject and returns the copy's component.
	/// </summary>
	public T CreateInstance<T>(string prefabName) where T : UnityEngine.Object
	{
		UnityEngine.Object obj = LoadPrefab<T>(prefabName);
		if (obj == null)
		{
			return null;
		}

		return GameObject.Instantiate(obj) as T;
	}

	public static T CreateInstance<T>(T prefab) where T : UnityEngine.Object
	{
		return GameObject.Instantiate<T>(prefab);
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	public UnityEngine.Object GetPrefab(string prefabName)
	{
		UnityEngine.Object obj = null;
		_prefabDict.TryGetValue(prefabName, out obj);

		return obj;
	}

	public T GetPrefab<T>(string prefabName) where T : UnityEngine.Object
	{
		return GetPrefab(prefabName) as T;
	}

	/// <summary>
	/// A queued request is removed without running its callbacks; otherwise only the cache entry is
	/// forgotten, and the asset itself is not unloaded here.
	/// </summary>
	public void UnloadPrefab(string prefabName)
	{
		ResourcePriority priority;
		int index;
		FindInLoadingList(prefabName, out priority, out index);

		//已经在加载队列
		if (index != -1)
		{
			// 从加载队列里面删除
			CancelLoadingRequest(priority, index);
		}
		else
		{
			//已经在prefab缓存
			RemoveFromPrefabDict(prefabName);
		}
	}

	/// <summary>
	/// Cancel all loading instructions.
	/// </summary>
	private void CancelLoadingList()
	{
		if (Global.LOG)
		{
			Debug.LogFormat("Cancel loading list, left count: {0}", _prefabRequestList[(int)ResourcePriority.High].List.Count + _prefabRequestList[(int)ResourcePriority.Normal].List.Count + _prefabRequestList[(int)ResourcePriority.Low].List.Count);
		}

		_prefabRequestList[(int)ResourcePriority.High].Clear(false);
		_prefabRequestList[(int)ResourcePriority.Normal].Clear(false);
		_prefabRequestList[(int)ResourcePriority.Low].Clear(false);
	}

	/// <summary>
	/// Lowers CurLoadingCount when the index is in the in-flight front of the queue, keeping that
	/// count in step with the list after RemoveAt.
	/// </summary>
	private void CancelLoadingRequest(ResourcePriority priority, int index)
	{
		PrefabRequestList pList = this.GetLoadingList(priority);
		List<PrefabRequest> loadingList = pList.List;
		if (index < pList.CurLoadingCount)
		{
			--pList.CurLoadingCount;
		}

		PrefabRequest pr = loadingList[index];
		_prefabRequestPool.Release(pr);

		loadingList.RemoveAt(index);
	}

	/// <summary>
	/// Finishes a loading request, caches the prefab and invokes its callbacks.
	/// </summary>
	/// <param name="priority"></param>
	/// <param name="index"></param>
	/// <param name="isForceSync"></param>
	/// <returns>The loaded prefab, or null if loading failed.</returns>
	private UnityEngine.Object FinishPrefabRequest(ResourcePriority priority, int index, bool isForceSync = false)
	{
		PrefabRequestList pList = this.GetLoadingList(priority);
		List<PrefabRequest> loadingList = pList.List;
		PrefabRequest pr = loadingList[index];
		string prefabName = pr.prefabName;
		UnityEngine.Object prefab = pr.FinishLoadAsync(isForceSync);
		if (prefab != null)
		{
			this.AddToPrefabDict(prefabName, prefab);
			if (pr.callback != null)
			{
				// Both callback kinds fire when both are set.
				pr.callback(prefab, pr.Param);
			}

			if (pr.callback1 != null)
			{
				pr.callback1(prefab, pr.Param, pr.Param1);
			}
		}
		else
		{
			this.OnLoadPrefabFailed(prefabName);
		}

		// Same in-flight bookkeeping as CancelLoadingRequest; the request returns to the pool only
		// after its fields were read.
		if (index < pList.CurLoadingCount)
		{
			--pList.CurLoadingCount;
		}

		_prefabRequestPool.Release(pr);
		loadingList.RemoveAt(index);

		return prefab;
	}

	/// <summary>
	/// Replaces callback and param; callback1 on the same request keeps its old value.
	/// </summary>
	private void UpdateLoadingFinishCallBack(int index, ResourcePriority priority, bool isCritical, Callback<UnityEngine.Object, object> callback, object param)
	{
		PrefabRequestList pList = this.GetLoadingList(priority);
		List<PrefabRequest> loadingList = pList.List;
		PrefabRequest pr = loadingList[index];
		pr.callback = callback;
		pr.SetParam(param);
	}

	private void UpdateLoadingFinishCallBack(int index, ResourcePriority priority, bool isCritical,
		Callback<UnityEngine.Object, object, object> callback, object param, object param1 = null)
	{
		PrefabRequestList pList = this.GetLoadingList(priority);
		List<PrefabRequest> loadingList = pList.List;
		PrefabRequest pr = loadingList[index];
		pr.callback1 = callback;
		pr.SetParam(param);
		pr.SetParam1(param1);
	}

	public bool IsInFinishedList(string prefabName)
	{
		return _prefabDict.ContainsKey(prefabName);
	}

	public bool IsInFailedList(string prefabName)
	{
		return _failedDict.ContainsKey(prefabName);
	}

	/// <summary>
	/// True once a name has either succeeded or failed.
	/// </summary>
	public bool IsFinishLoad(string prefabName)
	{
		return _prefabDict.ContainsKey(prefabName) || _failedDict.ContainsKey(prefabName);
	}

	public bool IsInLoadingList(string prefabName)
	{
		ResourcePriority pri;
		int index;
		this.FindInLoadingList(prefabName, out pri, out index);
		return index != -1;
	}
	#endregion

	#region LoadingPrefabs
	private PrefabRequestList GetLoadingList(ResourcePriority priority)
	{
		return _prefabRequestList[(int)priority];
	}

	/// <summary>
	/// Searches Low, then Normal, then High and stops at the first match, so the outputs name that
	/// request; when absent, index is -1 and priority is Low. A found request is polled with
	/// UpdateLoadAsync and that result is returned, though callers here read only index.
	/// </summary>
	private bool FindInLoadingList(string prefabName, out ResourcePriority priority, out int index)
	{
		index = -1;

		priority = ResourcePriority.Low;
		List<PrefabRequest> pList = this.GetLoadingList(priority).List;
		for (int i = 0; i < pList.Count; ++i)
		{
			PrefabRequest pr = pList[i];
			if (pr.prefabName == prefabName)
			{
				index = i;
				return pr.UpdateLoadAsync();
			}
		}

		priority = ResourcePriority.Normal;
		pList = this.GetLoadingList(priority).List;
		for (int i = 0; i < pList.Count; ++i)
		{
			PrefabRequest pr = pList[i];
			if (pr.prefabName == prefabName)
			{
				index = i;
				return pr.UpdateLoadAsync();
			}
		}

		priority = ResourcePriority.High;
		pList = this.GetLoadingList(priority).List;
		for (int i = 0; i < pList.Count; ++i)
		{
			PrefabRequest pr = pList[i];
			if (pr.prefabName == prefabName)
			{
				index = i;
				return pr.UpdateLoadAsync();
			}
		}

		return false;
	}

	/// <summary>
	/// The name must not be recorded yet, since Dictionary.Add throws on a duplicate.
	/// </summary>
	private void OnLoadPrefabFailed(string prefabName)
	{
		_failedDict.Add(prefabName, 0);

		if (Global.DEBUG)
		{
			Debug.LogWarningFormat("Failed to load prefab {0}", prefabName);
		}
	}
	#endregion

	#region Spawn
	/// <summary>
	/// A duplicate is logged and ignored. A new name is remembered for later levels and its pool is
	/// created now.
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

	/// <summary>
	/// Returns the existing pool for a name. New pools survive scene loads on their own, which is
	/// why Clear destroys them explicitly.
	/// </summary>
	private SpawnPool CreateSpawnPool(string poolName)
	{
		SpawnPool pool;
		if (_spawnPools.TryGetValue(poolName, out pool))
		{
			return pool;
		}

		pool = SpawnPoolsDict.Create(poolName);
		pool.dontDestroyOnLoad = true;

		_spawnPools.Add(poolName, pool);
		return pool;
	}

	public SpawnPool FindSpawnPool(string poolName)
	{
		SpawnPool pool;
		if (!_spawnPools.TryGetValue(poolName, out pool))
		{
			return null;
		}
		return pool;
	}

	/// <summary>
	/// Unlike FindSpawnPool, this creates a missing pool on demand; such an unregistered pool is
	/// destroyed by Clear and not rebuilt.
	/// </summary>
	private SpawnPool GetSpawnPool(string poolName)
	{
		SpawnPool pool;
		if (!_spawnPools.TryGetValue(poolName, out pool))
		{
			return CreateSpawnPool(poolName);
		}
		return pool;
	}

	public bool DestroySpawnPool(string poolName, bool unloadPrefab = true)
	{
		return true;
	}

	private bool UnloadPrefabImpl(string prefab)
	{
		UnityEngine.Object prefabObj;
		if (!_prefabDict.TryGetValue(prefab, out prefabObj))
		{
			return false;
		}
		RemoveFromPrefabDict(prefab);
		prefabObj = null;

		return true;
	}

	/// <summary>
	/// Unloads the object first, then drops the cache entry; it returns false when the name was not
	/// cached even though obj was unloaded.
	/// </summary>
	private bool UnloadPrefabImmediate(UnityEngine.Object obj, string prefab)
	{
		if (obj != null)
		{
			Resources.UnloadAsset(obj);
		}

		//remove from dict
		UnityEngine.Object prefabObj;
		if (!_prefabDict.TryGetValue(prefab, out prefabObj))
		{
			return false;
		}
		RemoveFromPrefabDict(prefab);

		return true;
	}

	/// <summary>
	/// Spawn a prefab instance.
	/// </summary>
	/// <param name="poolName"></param>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	public Transform Spawn(string poolName, string prefabName, Vector3 position, Quaternion rotation, Transform parent = null)
	{
		Transform prefabTransform = LoadPrefab<Transform>(prefabName);
		if (prefabTransform == null)
		{
			return null;
		}
		SpawnPool pool = GetSpawnPool(poolName);
		return pool.Spawn(prefabTransform, position, rotation, parent);
	}

	public void DespawnAllPersistPools()
	{
	}

	/// <summary>
	/// Despawn all loaded instance.
	/// </summary>
	/// <param name="poolName"></param>
	public void DespawnAll(string poolName)
	{
		SpawnPool pool = FindSpawnPool(poolName);
		if (pool == null)
		{
			return;
		}

		pool.DespawnAll();
		if (Global.DEBUG)
		{
			Debug.LogFormat("Despawn all instance of Pool: {0}.", poolName);
		}
	}

	/// <summary>
	/// Despawn all special instance.
	/// </summary>
	/// <param name="poolName"></param>
	/// <param name="prefabName"></param>
	public void DespawnAll(string poolName, string prefabName)
	{
		SpawnPool pool = FindSpawnPool(poolName);
		if (pool == null)
		{
			return;
		}

		UnityEngine.Object obj = GetPrefab(prefabName);
		if (obj == null)
		{
			return;
		}

		Transform t = GetPrefabEx<Transform>(obj);

		if (t == null)
		{
			return;
		}
		pool.DespawnAllInstance(t);
	}

	/// <summary>
	/// Returns zero at the first missing link: pool, cached prefab, Transform or prefab pool. It
	/// reads only the cache, so it never starts a load.
	/// </summary>
	public int GetSpawnedCount(string poolName, string prefabName)
	{
		SpawnPool pool = FindSpawnPool(poolName);
		if (pool == null)
		{
			return 0;
		}

		UnityEngine.Object obj = GetPrefab(prefabName);
		if (obj == null)
		{
			return 0;
		}

		Transform t = GetPrefabEx<Transform>(obj);

		if (t == null)
		{
			return 0;
		}

		PrefabPool pp = pool.GetPrefabPool(t);
		if (pp == null)
		{
			return 0;
		}

		return pp.SpawnedCount;
	}

	/// <summary>
	/// Despawn a instance.
	/// </summary>
	/// <param name="instance"></param>
	public void Despawn(string poolName, Transform instance)
	{
		SpawnPool pool = GetSpawnPool(poolName);
		if (pool.IsSpawned(instance))
		{
			pool.Despawn(instance);
		}
	}


	/// <summary>
	/// 卸载实体，返回卸载个数，小心使用
	/// </summary>
	/// <param name="poolName"></param>
	/// <param name="instance"></param>
	/// <returns></returns>
	public int DespawnEx(string poolName, Transform instance)
	{
		SpawnPool pool = GetSpawnPool(poolName);
		if (pool.IsSpawned(instance))
		{
			return pool.DespawnEx(instance);
		}

		return 0;
	}

	/// <summary>
	/// Judge whether the instance is spawned.
	/// </summary>
	/// <param name="instance"></param>
	/// <returns></returns>
	public bool IsSpawned(string poolName, Transform instance)
	{
		SpawnPool pool = FindSpawnPool(poolName);
		if (pool == null)
		{
			return false;
		}
		return pool.IsSpawned(instance);
	}

	/// <summary>
	/// Judge whether the instanace of prefab is pre-spawned.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	public bool IsPreSpawned(string poolName, string prefabName)
	{
		SpawnPool pool = FindSpawnPool(poolName);
		if (pool == null)
		{
			return false;
		}

		UnityEngine.Object obj = GetPrefab(prefabName);
		if (obj == null)
		{
			return false;
		}
		Transform t = GetPrefabEx<Transform>(obj);
		if (t == null)
		{
			return false;
		}
		PrefabPool pp = pool.GetPrefabPool(t);
		if (pp == null)
		{
			return false;
		}
		return pp.totalCount != 0;
	}

	/// <summary>
	/// Pre-Spawn instance.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <param name="preloadCount"></param>
	public void PreSpawn(string poolName, string prefabName, int preloadCount)
	{
		Transform prefabTransform = LoadPrefab<Transform>(prefabName);
		if (prefabTransform == null)
		{
			return;
		}
		SpawnPool pool = GetSpawnPool(poolName);

		// create pool
		PrefabPool pp = pool.GetPrefabPool(prefabTransform);
		if (pp != null)
		{
			pp.PreloadAmount = preloadCount;
		}
		else
		{
			pp = new PrefabPool(prefabTransform);
			pp.preloadAmount = preloadCount;
			pool.CreatePrefabPool(pp);
		}
	}

	/// <summary>
	/// Pre-Spawn instance.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <param name="preloadCount"></param>
	public void PreSpawnSync(string poolName, string prefabName, int preloadCount)
	{
		LoadPrefabAsync<Transform>(prefabName, OnPreSpawnSyncCallBack, poolName, preloadCount);
	}

	/// <summary>
	/// param1 must be a boxed int, as PreSpawnSync passes. An empty pool name is only logged before
	/// GetSpawnPool uses it.
	/// </summary>
	private void OnPreSpawnSyncCallBack(UnityEngine.Object prefab, object param = null, object param1 = null)
	{
		Transform prefabTransform = GetPrefabEx<Transform>(prefab);
		if (prefabTransform == null)
		{
			if (Global.DEBUG)
				Debug.LogErrorFormat("OnPreSpawnSyncCallBack :{0}", prefab.name);
			return;
		}

		string poolName = param.ToString();
		int preloadCount = (int)param1;

		if (string.IsNullOrEmpty(poolName))
		{
			Debug.LogWarningFormat("----------prefab:{0} poolName is null---------------", prefab.name);
		}

		SpawnPool pool = GetSpawnPool(poolName);

		// create pool
		PrefabPool pp = pool.GetPrefabPool(prefabTransform);
		if (pp != null)
		{
			pp.PreloadAmount = preloadCount;
		}
		else
		{
			pp = new PrefabPool(prefabTransform);
			pp.preloadAmount = preloadCount;
			pool.CreatePrefabPool(pp);
		}

	}
	/// <summary>
	/// No callback is passed, so this only queues the load and caches the prefab; no pool is
	/// touched.
	/// </summary>
	public void PreSpawnSyncTexture(string poolName, string prefabName, int preloadCount)
	{
		LoadPrefabAsync<ActorTextures>(prefabName, null, poolName, preloadCount);
	}

	/// <summary>
	/// Pools the Transform of the loaded ActorTextures component, with the same create-or-update
	/// step as PreSpawn.
	/// </summary>
	public void PreSpawnTexture(string poolName, string prefabName, int preloadCount)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return;
		}
		ActorTextures prefabTransform = LoadPrefab<ActorTextures>(prefabName);
		if (prefabTransform == null)
		{
			return;
		}
		SpawnPool pool = GetSpawnPool(poolName);

		// create pool
		PrefabPool pp = pool.GetPrefabPool(prefabTransform.transform);
		if (pp != null)
		{
			pp.PreloadAmount = preloadCount;
		}
		else
		{
			pp = new PrefabPool(prefabTransform.transform);
			pp.preloadAmount = preloadCount;
			pool.CreatePrefabPool(pp);
		}
	}

	/// <summary>
	/// Same as PreSpawnTexture for an ActorAnimations component.
	/// </summary>
	public void PreSpawnAnimation(string poolName, string prefabName, int preloadCount)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return;
		}
		ActorAnimations prefabTransform = LoadPrefab<ActorAnimations>(prefabName);

		if (prefabTransform == null)
		{
			return;
		}
		SpawnPool pool = GetSpawnPool(poolName);

		// create pool
		PrefabPool pp = pool.GetPrefabPool(prefabTransform.transform);
		if (pp != null)
		{
			pp.PreloadAmount = preloadCount;
		}
		else
		{
			pp = new PrefabPool(prefabTransform.transform);
			pp.preloadAmount = preloadCount;
			pool.CreatePrefabPool(pp);
		}
	}
	#endregion

	#region IO Action
	/// <summary>
	/// A file at persistent path + path + suffix wins over a Resources TextAsset at path without
	/// suffix. Example: path cfg/a reads GameData/cfg/a.txt under the persistent folder, else
	/// Resources cfg/a. When neither exists the result is an empty string, never null. The shared
	/// Global.defaultStringBuilder is cleared before use.
	/// </summary>
	public static string LoadTextFile(string path, string suffix = ".txt")
	{
		string text = null;
		StringBuilder sb = Global.defaultStringBuilder;
		sb.Clear();
		string pathWithDataPath = sb.Append(PersistentDataPath).Append(path).Append(suffix).ToString();
		if (File.Exists(pathWithDataPath))
		{
			text = File.ReadAllText(pathWithDataPath);
		}
		else
		{
			TextAsset ta = (Resources.Load(path, typeof(TextAsset))) as TextAsset;
			if (ta != null)
			{
				text = ta.text;
				Resources.UnloadAsset(ta);
			}
		}

		if (text == null)
		{
			text = string.Empty;
			if (Global.DEBUG)
			{
				Debug.LogWarningFormat("Failed to load text asset: {0}", path);
			}
		}
		return text;
	}

	/// <summary>
	/// Creates missing directories, then overwrites any existing file.
	/// </summary>
	public static void SaveTextFile(string path, string text, string suffix = ".txt")
	{
		StringBuilder sb = new StringBuilder();
		string url = sb.Append(PersistentDataPath).Append(path).Append(suffix).ToString();
		string dir = Path.GetDirectoryName(url);
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(url, text);
	}

	/// <summary>
	/// A missing source is a silent no-op. The copy overwrites the target, and failures are logged
	/// only when Global.DEBUG is set.
	/// </summary>
	public static void CopyFile(string srcFile, string destFile)
	{
		if (!File.Exists(srcFile))
			return;

		string dir = Path.GetDirectoryName(destFile);
		if (!Directory.Exists(dir))
		{
			Directory.CreateDirectory(dir);
		}

		try
		{
			File.Copy(srcFile, destFile, true);
		}
		catch (Exception e)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarningFormat("Failed to copy file from {0} to {1}: {2}.", srcFile, destFile, e.Message);
			}
		}
	}

	/// <summary>
	/// A relative path is resolved under PersistentDataPath with no suffix added.
	/// </summary>
	public static void DeleteFile(string path, bool isFullPath = false)
	{
		if (!isFullPath)
		{
			StringBuilder sb = new StringBuilder();
			path = sb.Append(PersistentDataPath).Append(path).ToString();
		}

		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}
	#endregion

	#region Init
	/// <summary>
	/// The Decrypt hook is installed before m.Init runs; key and IV are read afterwards from the
	/// config. Without a config, both stay null.
	/// </summary>
	public void Init()
	{
		AssetBundleManager m = Singleton<AssetBundleManager>.Instance;

		m.Decrypt = this.LoadAssetBundle;

		m.Init();

		AssetBundleConfig config = m.AssetBundleConfig;
		if (config)
		{
			_key = config.key;
			_iv = config.iv;
		}
	}

	byte[] _tmpBuffer = new byte[TMP_BUFFER_SIZE];

	/// <summary>
	/// Decrypts the whole file into memory with AES, using the configured key and IV, in 4096-byte
	/// reads through the instance buffer _tmpBuffer, so calls must not overlap. The final Read of 0
	/// writes nothing and ends the loop. Closing the CryptoStream flushes the last block before
	/// ms.ToArray.
	/// </summary>
	byte[] LoadAssetBundle(string fileIn)
	{
		byte[] outBytes = null;
		using (Aes provider = Aes.Create())
		{
			using (FileStream strmIn = new FileStream(fileIn, FileMode.Open, FileAccess.Read))
			{
				using (MemoryStream ms = new MemoryStream())
				{
					using (CryptoStream strmOut = new CryptoStream(ms, provider.CreateDecryptor(_key, _iv), CryptoStreamMode.Write))
					{
						int l;
						do
						{
							l = strmIn.Read(_tmpBuffer, 0, TMP_BUFFER_SIZE);
							strmOut.Write(_tmpBuffer, 0, l);
						} while (l != 0);
						strmIn.Close();
						strmOut.Close();
						outBytes = ms.ToArray();
						ms.Close();
					}
				}
			}
		}
		return outBytes;
	}
	#endregion

	public bool UnLoadAssetForce(UnityEngine.Object obj, string prefab)
	{
		bool rt = this.UnloadPrefabImmediate(obj, prefab);
		if (rt && Global.LOG)
		{
			Debug.LogFormat("UnloadPrefabImpl bundle:{0}", prefab);
		}
		return rt;
	}

	public UnityEngine.Object FindPrefabObject(string prefabName)
	{
		UnityEngine.Object obj;
		if (_prefabDict.TryGetValue(prefabName, out obj))
		{
			return obj;
		}
		return null;
	}
}

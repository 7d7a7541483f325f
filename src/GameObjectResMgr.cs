/*
 * Hands out GameObject instances by resource name. Each name has a CacheGameObject that holds the
 * prefab, loaded through a ResMgrBase<GameObject>, and a queue of idle instances for reuse. Get
 * and GetAsync create the entry on first use and load the prefab. GetGameObjOver then takes an
 * instance, parents it, and adds a RecoveryGameObject to the parent, which hands the instance back
 * through Release. A periodic UpdateGameObjects ages idle, non-global caches and frees them when
 * their life runs out, which also returns the prefab reference. Init must run before any other
 * call, because it creates the prefab manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//游戏对象管理类
public class GameObjectResMgr : IResMgr
{
    /// <summary>
    /// Static, so it is shared by every manager; the release delegate runs CacheGameObject.Release,
    /// which destroys a cache's idle instances and resets it for reuse.
    /// </summary>
    private static ObjectPool<CacheGameObject> cachePool = new ObjectPool<CacheGameObject>(null, (CacheGameObject toRelease) =>
    {
        toRelease.Release();
    });

    private ResMgrBase<GameObject> prefabMgr;

    //资源生成后的委托
    private UnityAction<GameObject> OnGet;

    //资源释放后的委托
    private UnityAction<GameObject> OnRelease;

    //缓冲的寿命
    private int cacheLifeTime;

    //可以缓冲的最大数量
    private int cacheMaxCount;

    /// <summary>
    /// Scratch holder for the parent's existing RecoveryGameObject components while GetGameObjOver
    /// checks them.
    /// </summary>
    private RecoveryGameObject[] recoverys;

    /// <summary>
    /// One entry per resource name, from the first Get, GetAsync or AddCacheGameObject until
    /// Release(CacheGameObject) removes it.
    /// </summary>
    private Dictionary<string, CacheGameObject> cacheMap = new Dictionary<string, CacheGameObject>();


    public GameObjectResMgr()
    {
    }

    //一、初始化
    public void Init(int lifeTime, int cacheLifeTime = 10, int cacheMaxCount = 5, UnityAction<GameObject> OnGet = null, UnityAction<GameObject> OnRelease = null)
    {
        Singleton<ResourcesManager>.Instance.RegisterMgr(this);
        prefabMgr = new ResMgrBase<GameObject>();
        prefabMgr.Init(lifeTime);

        this.cacheLifeTime = cacheLifeTime;
        this.cacheMaxCount = cacheMaxCount;
        this.OnGet = OnGet;
        this.OnRelease = OnRelease;

        //后台定时清理缓存
        Singleton<TimerEventMgr>.Instance.Add(1, new Callback(UpdateGameObjects), 1, TimeType.Unscaled);
    }

    //二、添加缓冲
    //1、常缓冲
    public void AddCacheGameObject(string name, int max)
    {
        CacheGameObject cache;
        if (!cacheMap.TryGetValue(name, out cache))
        {
            cache = new CacheGameObject();
            cache.IsGlobal = true;
            cache.Init(name, 0, max);
            cacheMap.Add(name, cache);

            prefabMgr.LoadAssetAsync(name, (GameObject prefab) =>
            {
                cache.LoadSuccess(prefab);
            });
        }
        else
        {
            cache.IsGlobal = true;
            cache.Init(name, 0, max);
        }
    }

    //2、非常缓冲
    public void RemoveCacheGameObje(string name)
    {
        CacheGameObject cache;
        if (cacheMap.TryGetValue(name, out cache))
        {
            cache.IsGlobal = false;
        }
    }

    #region 三、获取GameObject对象
    //1. 获取
    public GameObject Get(string name, Transform parent)
    {
        CacheGameObject cache = null;
        if(!cacheMap.TryGetValue(name,out cache))
        {
            cache = GetCacheGameObject(name);
            cacheMap.Add(name,cache);

            // Takes one prefab reference, given back in Release(CacheGameObject).
            GameObject prefab = prefabMgr.LoadAsset(name);
            cache.LoadSuccess(prefab);
        }
        else if (!cache.IsFinish)
        {
            // Loading now finishes the pending async load, whose callback fills the cache and
            // keeps that load's reference; this load's own is given back.
            prefabMgr.LoadAsset(name);
            prefabMgr.Release(name);
        }

        // If the prefab failed to load, cache.Get falls back to an empty GameObject named after
        // the resource.
        return GetGameObjOver(name, cache, parent);
    }

    //2. 异步获取
    public void GetAsync(string name, Transform parent, UnityAction<GameObject> action)
    {
        CacheGameObject cache = null;
        if (cacheMap.TryGetValue(name, out cache))
        {
            if(cache.IsFinish)
            {
                action(GetGameObjOver(name, cache,parent));
                return;
            }

            //等待缓冲对象加载完成
            cache.OnFinish.AddListener(() =>
            {
                if (parent == null)
                    return;

                action(GetGameObjOver(name, cache, parent));
            });
        }
        else
        {
            cache = GetCacheGameObject(name);
            cacheMap.Add(name, cache);

            //缓冲对象创建完处理
            cache.OnFinish.AddListener(() =>
            {
                //当存在切场景时，可能对象request已经发起，但缓冲对象因场景切换已经删除
                if (parent == null)
                    return;

                action(GetGameObjOver(name, cache, parent));
            });

            //加载资源
            prefabMgr.LoadAssetAsync(name, (GameObject prefab) =>
            {
                cache.LoadSuccess(prefab);
            });
        }
    }

    /// <summary>
    /// Puts the instance under parent with unit scale, zero local position and identity world
    /// rotation. Each RecoveryGameObject already on the parent runs CheckCollect first, which
    /// removes those whose instance has been destroyed and returns that instance. A new
    /// RecoveryGameObject is then added for this instance, so the parent carries one per live
    /// instance it was given.
    /// </summary>
    protected GameObject GetGameObjOver(string name, CacheGameObject cache, Transform parent)
    {
        //从缓冲中获取对象
        GameObject obj = cache.Get();

        obj.transform.SetParent(parent);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.rotation = Quaternion.identity;

        //添加对象回收处理脚本
        recoverys = parent.GetComponents<RecoveryGameObject>();
        for (int i = 0; i < recoverys.Length; ++i)
        {
            recoverys[i].CheckCollect();
        }
        RecoveryGameObject recovery = parent.gameObject.AddComponent<RecoveryGameObject>();

        recovery.Init(name, this, obj);

        if (OnGet != null)
            OnGet(obj);

        return obj;
    }
    #endregion

    #region 四、释放

    //每次操作都会引起对象列表的顺序改变！！！
    public void Release(string name, GameObject gameObj)
    {
        CacheGameObject cache = null;
        if (cacheMap.TryGetValue(name, out cache))
        {
            if (gameObj != null && OnRelease != null)
            {
                OnRelease(gameObj);
            }

            cache.ReleaseGameObject(gameObj);
        }
        else
        {
            prefabMgr.Release(name);
        }
    }

    /// <summary>
    /// The map entry is removed first so lookups stop finding it. Then the prefab reference the
    /// cache held is returned, and finally the pool reset destroys the idle instances.
    /// </summary>
    protected void Release(CacheGameObject cache)
    {
        cacheMap.Remove(cache.Name);
        prefabMgr.Release(cache.Name);
        cachePool.Release(cache);

    }

    //每次操作都会引起对象列表的顺序改变！！！
    protected void UpdateGameObjects()
    {
        List<CacheGameObject> tmpList = ListPool<CacheGameObject>.Get();
        tmpList.AddRange(cacheMap.Values);
        for (int i = 0; i < tmpList.Count; ++i)
        {
            //全局缓冲的对象不检查销毁
            if (tmpList[i].IsGlobal)
                continue;

            //对象没有加载完成不检查销毁
            if (!tmpList[i].IsFinish)
                continue;

            //对象正在被使用，不检查销毁
            if (tmpList[i].RefCount>0)
                continue;

            --tmpList[i].LifeTime;
            if (tmpList[i].LifeTime < 0)
            {
                //缓冲对象的寿命耗尽，释放对象
                //依赖对象由内部机制进行释放
                Release(tmpList[i]);
            }
        }
        ListPool<CacheGameObject>.Release(tmpList);
    }

    /// <summary>
    /// Pooled entries are reused; Init sets name, life and idle cap.
    /// </summary>
    protected CacheGameObject GetCacheGameObject(string name)
    {
        CacheGameObject cache = cachePool.Get();
        cache.Init(name,cacheLifeTime,cacheMaxCount);
        return cache;
    }

    //资源清理
    public void UnLoadUnUseAsset()
    {
        List<CacheGameObject> tmpList = ListPool<CacheGameObject>.Get();
        tmpList.AddRange(cacheMap.Values);
        for(int i=0;i< tmpList.Count; ++i)
        {
            if (tmpList[i].IsGlobal)
                continue;

            if (!tmpList[i].IsFinish)
                continue;

            if (tmpList[i].RefCount > 0)
                continue;

            tmpList[i].LifeTime = 0;
            Release(tmpList[i]);
        }

        prefabMgr.UnLoadUnUseAsset();
        ListPool<CacheGameObject>.Release(tmpList);
    }

    #endregion
    public void ClearFailedMap()
    {

    }

    /// <summary>
    /// Per-name pool: prefab is the template, unUseList holds deactivated instances up to maxCount,
    /// and refCount counts instances handed out and not yet returned.
    /// </summary>
    public class CacheGameObject
    {
        private Queue<GameObject> unUseList = new Queue<GameObject>();
        protected GameObject prefab;
        protected int refCount;
        public int maxLifeTime;
        protected int maxCount;

        public string Name { get; set; }
        public int RefCount { get
            {
                return refCount;
            }
        }
        public int LifeTime { get; set; }
        public bool IsFinish { get; set; }
        public bool IsGlobal { get; set; }

        public UnityEvent OnFinish = new UnityEvent();

        public CacheGameObject()
        {
        }

        public void Init(string name,int maxLifeTime, int maxCount)
        {
            Name = name;
            this.maxLifeTime = maxLifeTime;
            LifeTime = maxLifeTime;
            this.maxCount = maxCount;
        }
        /// <summary>
        /// Waiting GetAsync callbacks run once and are cleared. A null prefab still counts as
        /// finished, so later Gets create empty GameObjects.
        /// </summary>
        public void LoadSuccess(GameObject prefab)
        {
            this.prefab = prefab;
            IsFinish = true;
            OnFinish.Invoke();
            OnFinish.RemoveAllListeners();

            if(prefab == null)
            {
                Debug.LogErrorFormat("Prefab is null:{0}",Name);
            }
        }


        /// <summary>
        /// Reuses the oldest idle instance first. A new instance is renamed to Name, dropping
        /// Unity's (Clone) suffix, and kept across scene loads. Every call raises refCount and
        /// restores LifeTime to its maximum.
        /// </summary>
        public GameObject Get()
        {
            GameObject obj = null;
            if (unUseList.Count > 0)
            {
                obj = unUseList.Dequeue();
                obj.SetActive(true);
            }
            else
            {
                obj = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(Name);
                obj.name = Name;

                //将对象常驻，否则自动单例如SDK管理类，不会被复用
                GameObject.DontDestroyOnLoad(obj);
            }

            ++refCount;
            LifeTime = maxLifeTime;

            return obj;
        }
        /// <summary>
        /// refCount drops even for a destroyed (null) instance. Example with maxCount 5: returned
        /// instances are queued until five are idle, and the next one is destroyed.
        /// </summary>
        public void ReleaseGameObject(GameObject gameObj)
        {
            --refCount;

            if (gameObj != null)
            {
                if (unUseList.Count < maxCount)
                {
                    unUseList.Enqueue(gameObj);
                }
                else
                {
                    UnityEngine.Object.Destroy(gameObj);//删除使用过的克隆对象
                }
            }
        }

        public void Release()
        {
            IsFinish = false;
            prefab = null;
            LifeTime = 0;
            refCount = 0;
            Name = string.Empty;
            maxCount = 0;

            while (unUseList.Count > 0)
            {
                UnityEngine.Object.Destroy(unUseList.Dequeue());
            }
        }

    }
}

/// <summary>
/// Sits on the parent an instance was attached to. It returns that instance to the manager when
/// this component is destroyed, or earlier through CheckCollect if the instance itself was
/// destroyed.
/// </summary>
public class RecoveryGameObject : MonoBehaviour
{
	private GameObjectResMgr gameObjMgr;

    [SerializeField]
    private GameObject gameObj;
    private string resName;
    private bool isRelease=false;
	
	public void Init(string resName, GameObjectResMgr gameObjMgr,GameObject gameObj)
	{
        this.resName = resName;
		this.gameObjMgr = gameObjMgr;
        this.gameObj = gameObj;
	}

    //检查是否可以回收
    public void CheckCollect()
    {
        if (gameObj == null)
        {
            //资源提前被回收
            isRelease = true;
            if(gameObjMgr!=null)
                gameObjMgr.Release(resName,gameObj);
            GameObject.Destroy(this);
        }
    }

    /// <summary>
    /// Deactivates and unparents a live instance so it is detached from the parent being destroyed,
    /// then returns it; exceptions are logged instead of escaping the destroy.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            if (isRelease)
                return;
            if (gameObj != null)
            {
                gameObj.SetActive(false);
                gameObj.transform.SetParent(null);
            }

            if (gameObjMgr != null)
                gameObjMgr.Release(resName, gameObj);
        }
        catch (System.Exception e)
        {
            Debug.LogErrorFormat("RecoveryGameObject:{0},Exception:{1}", resName, e.ToString());
        }
    }
}

/*
 * Caches assets of type T by name, counting references, and loads them through ResourcesManager
 * either synchronously (LoadAsset) or asynchronously (LoadAssetAsync) into one ResInfo per name.
 * Each added listener and each synchronous load raises the count; Release lowers it. UpdateRes,
 * registered with the timer in Init, counts down the life of unreferenced entries and unloads them
 * at zero. Names whose load failed go into loadFailMap; LoadAssetAsync answers them with null at
 * once until ClearFailedMap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ResMgrBase<T> : IResMgr where T : UnityEngine.Object
{
    // 资源由资源管理器发起资源的创建，并进行引用计数

    private int resLifeTime=30;//单位（秒）
    /// <summary>
    /// The release delegate wipes a ResInfo, listeners included, before it goes back to the pool.
    /// </summary>
    private ObjectPool<ResInfo<T>> resInfoPool = new ObjectPool<ResInfo<T>>(null, (ResInfo<T> resInfo) =>
    {
        resInfo.Release();
    });
    private static UnityAction<ResInfo<T>> my;


    /// <summary>
    /// 保存加载失败的资源名称
    /// </summary>
    private Dictionary<string, bool> loadFailMap = new Dictionary<string, bool>();
    /// <summary>
    /// 保存资源
    /// </summary>
    private Dictionary<string, ResInfo<T>> resInfoMap = new Dictionary<string, ResInfo<T>>();

    public ResMgrBase()
    {
    }

    public virtual void Init(int lifeTime = 30)
    {
        resLifeTime = lifeTime;
        Singleton<ResourcesManager>.Instance.RegisterMgr(this);
        //后台定时清理未使用资源
        Singleton<TimerEventMgr>.Instance.Add(1, new Callback(UpdateRes), 1, TimeType.Unscaled);
    }

    //清除失败记录，用于资源更新时的重新下载操作
    public void ClearFailedMap()
    {
        loadFailMap.Clear();
    }

    //1.1 更新（卸载）资源
    //每次操作都会引起对象列表的顺序改变！！！
    protected virtual void UpdateRes()
    {
        if (resInfoMap.Count == 0)
            return;

        //修改数据中的权重数值
        List<ResInfo<T>> tmpList = ListPool<ResInfo<T>>.Get();
        tmpList.AddRange(resInfoMap.Values);

        ResInfo<T> info = null;
        for (int i = 0; i < tmpList.Count; i++)
        {
            info = tmpList[i];
            if (info.RefCount > 0)
                info.LifeTime = resLifeTime;
            else
            {
                info.LifeTime--;
                if (info.LifeTime <= 0)
                {
                    if (IsToRealease(info))
                    {
                        Release(info);
                    }
                    else
                    {
                        info.LifeTime = resLifeTime;
                    }
                }
            }
        }

        ListPool<ResInfo<T>>.Release(tmpList);
    }
    /// <summary>
    /// Override hook that can keep an entry alive; the base always allows unloading.
    /// </summary>
    protected virtual bool IsToRealease(ResInfo<T> resinfo)
    {
        return true;
    }

    #region 1.2 资源释放
    //每次操作都会引起对象列表的顺序改变！！！
    private void Release(ResInfo<T> resInfo)
    {
        resInfoMap.Remove(resInfo.ResName);
        resInfo.UnLoad();
        resInfoPool.Release(resInfo);
    }
    #endregion

    #region 2.1 内部工具（添加、获取、加载）

    /// <summary>
    /// Uses the object itself when it is a T; for a GameObject it takes the T component instead.
    /// Anything else yields null, which AsyncLoadOver treats as failure.
    /// </summary>
    private T GetResFromObj(Object obj)
    {
        T tmpRes = null;
        if (obj != null)
        {
            tmpRes = obj as T;
            if (tmpRes == null)
            {
                GameObject gameObj = obj as GameObject;
                if (gameObj != null)
                {
                    tmpRes = gameObj.GetComponent<T>();
                }
            }
        }
        return tmpRes;
    }

    private ResInfo<T> CreateResInfo(string name)
    {
        ResInfo<T> info = resInfoPool.Get();
        info.Init(name, resLifeTime);
        return info;
    }

    //资源控制管理，同步和异步接口最后调用可能都会经过这个接口
    private ResInfo<T> GetResInfo(string name)
    {
        if (!resInfoMap.ContainsKey(name))
        {
            ResInfo<T> info = CreateResInfo(name);
            resInfoMap.Add(info.ResName, info);
        }
        return resInfoMap[name];
    }

    /// <summary>
    /// Listeners receive a null Res because it was never set; the entry is then removed and pooled,
    /// so the failed name has no entry afterwards.
    /// </summary>
    private void LoadResFail(ResInfo<T> resInfo)
    {
        if (!loadFailMap.ContainsKey(resInfo.ResName))
        {
            loadFailMap.Add(resInfo.ResName, true);
        }
        resInfoMap.Remove(resInfo.ResName);
        resInfo.CallBack();
        resInfoPool.Release(resInfo);
    }
    private void LoadResSuccess(ResInfo<T> resinfo, T res)
    {
        resinfo.Res = res;
        resinfo.isOver = true;
        resinfo.CallBack();
    }
    #endregion

    //1.2 资源加载结束
    private void AsyncLoadOver(string name, Object obj, object param)
    {
        ResInfo<T> resInfo = GetResInfo(name);
        if (resInfo.isOver)
        {
            return;
        }

        T res = GetResFromObj(obj);
        if (res != null)
        {
            LoadResSuccess(resInfo, res);
        }
        else
        {
            LoadResFail(resInfo);
        }
    }

    //5.1 清理不需要的资源
    public void UnLoadUnUseAsset()
    {
        List<ResInfo<T>> tmpList = ListPool<ResInfo<T>>.Get();
        tmpList.AddRange(resInfoMap.Values);
        for (int i = 0; i < tmpList.Count; ++i)
        {
            if (tmpList[i].RefCount > 0) 
                continue;

            if (!IsToRealease(tmpList[i]))
                continue;

            Release(tmpList[i]);
        }
        ListPool<ResInfo<T>>.Release(tmpList);
    }

    #region 二、加载资源

    //2.1异步加载已定制
    public void LoadAssetAsync(string name, UnityAction<T> loadOver)
    {
        if (loadFailMap.ContainsKey(name))
        {
            loadOver(null);
            return;
        }

        ResInfo<T> resInfo = GetResInfo(name);

        resInfo.AddListener(loadOver);

        if (!resInfo.isStart)
        {
            resInfo.isStart = true;
            Singleton<ResourcesManager>.Instance.LoadAssetAsyn<T>(name, new UnityAction<string, T, object>(AsyncLoadOver), null);
        }
        else if (resInfo.isOver)
        {
            resInfo.CallBack();
        }
    }

    //2.2 同步加载
    public T LoadAsset(string name)
    {
        ResInfo<T> resInfo = GetResInfo(name);

        if (resInfo.isOver) //增加计数，续命
        {
            resInfo.RefCount = resInfo.RefCount + 1;
            resInfo.LifeTime = resLifeTime;
            return resInfo.Res;
        }

        resInfo.isStart = true;
        T res = Singleton<ResourcesManager>.Instance.LoadAsset<T>(name);
        if (res == null)
        {
            LoadResFail(resInfo);
            return null;
        }

        //引用计数
        resInfo.RefCount++;
        //处理加载资源
        LoadResSuccess(resInfo, res);

        return res;
    }

    #endregion

    //1.2 资源释放
    public void Release(string name)
    {
        ResInfo<T> info = null;
        if (resInfoMap.TryGetValue(name, out info))
        {
            --info.RefCount;
        }
    }

    /// <summary>
    /// isStart marks a load already issued; isOver marks a load finished with a resource.
    /// </summary>
    protected class ResInfo<T1> where T1 : UnityEngine.Object
    {
        public T1 Res { get; set; }
        public string ResName { get; set; }
        public int RefCount { get; set; }
        public int LifeTime { get; set; }
        public bool isStart { get; set; }
        public bool isOver { get; set; }

        private ResEvent OnFinish = new ResEvent();
        public class ResEvent : UnityEvent<T1> { }

        public void Init(string resName, int resLiveTimes)
        {
            ResName = resName;
            LifeTime = resLiveTimes;
            RefCount = 0;
            isStart = false;
            isOver = false;
        }

        public void AddListener(UnityAction<T1> callBack)
        {
            OnFinish.AddListener(callBack);
            ++RefCount;
        }

        /// <summary>
        /// Listeners fire once; listeners added later need another CallBack.
        /// </summary>
        public void CallBack()
        {
            OnFinish.Invoke(Res);
            OnFinish.RemoveAllListeners();
        }

        public void UnLoad()
        {
            Singleton<ResourcesManager>.Instance.UnloadAsset(ResName);
        }
        public void Release()
        {
            Res = null;
            ResName = null;
            RefCount = 0;
            LifeTime = 0;
            isStart = false;
            isOver = false;
            OnFinish.RemoveAllListeners();
        }
    }

}

/*
 * Queues asset loads in three priority lists, each with its own cap on how many requests load at
 * once, and reports each finished asset through the request's callback. LoadAssetAsyn either gives
 * a new callback to a request already queued for the same asset name at an equal or higher
 * priority, or cancels a lower-priority one and appends a fresh request. Update serves every queue
 * each frame: it starts waiting requests up to the cap and polls the started ones. A finished one
 * is removed, pushed on the free stack for reuse and then has its callback invoked. AssetRequest
 * keeps a request's state, while its subclasses do the loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//6.0 进行分离资源加载相关代码（通用的逻辑）
//本类值获取旧资源加载代码
public class AssetRequest : System.ICloneable
{
    /// <summary>
    /// One pending load of one asset; subclasses do the loading for each platform.
    /// </summary>
    protected string path;
    protected string assetName;
    protected bool isLoading;
    protected bool isLoadFailed;
    protected bool isLoaded;
    protected float costTime;//加载消耗的时间
    protected System.Type type;
    protected Object asset;
    protected UnityAction<string, Object, object> finishedAction;
    // 用来工作在ResMgrBase上，因为资源会由这个模块统一调用
    // 用来重现封装或者模块复用，
    protected object param;

    public string AssetName
    {
        get
        {
            return assetName;
        }
    }

    public AssetRequest Clone()
    {
        return null;
    }

    object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Resets the callback, param and flags but leaves asset, type and costTime as they were, which
    /// matters for requests reused from the free stack.
    /// </summary>
    public bool Init(string path, string assetName, UnityAction<string, Object, object> finishedAction, object param)
    {
        this.path = path;
        this.assetName = assetName;
        this.finishedAction = finishedAction;
        isLoading = false;
        isLoaded = false;
        isLoadFailed = false;
        this.param = param;

        return true;
    }

    /// <summary>
    /// Clears path, callback, flags and asset; assetName and param keep their values.
    /// </summary>
    public void Clear()
    {
        path = null;
        finishedAction = null;
        isLoading = false;
        isLoaded = false;
        isLoadFailed = false;
        asset = null;
    }

    //1. 开始异步加载的虚方法，供具体平台继承
    public virtual void StartLoadAsync() { }

    //2. 判断是否完成
    public virtual bool IsFinished()
    {
        return false;
    }

    //3. 当两个相同资源先后请求时，更新请求委托和参数为最新的委托和参数
    public void ResetCallback(UnityAction<string, Object, object> finishedAction, object param)
    {
        // The earlier caller's callback and param are dropped.
        this.finishedAction = finishedAction;
        this.param = param;
    }

    /// <summary>
    /// Does nothing when no callback was given.
    /// </summary>
    public void InvokeFinishedAction(Object asset)
    {
        if (finishedAction != null)
        {
            finishedAction(assetName, asset, param);
        }
    }

    //4. 获取资源方法，供具体平台继承
    public virtual Object GetAsset()
    {
        return asset;
    }

    /// <summary>
    /// True when type is MonoBehaviour, Transform or a subclass of either.
    /// </summary>
    protected bool IsMono()
    {
        return typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type);
    }
}

//优先级队列
public class AssetRequestList
{
    private List<AssetRequest> _requestList = new List<AssetRequest>();
    private static List<AssetRequest> tmpRequestList = new List<AssetRequest>();
 
    /// <summary>
    /// At most this many requests of the queue are started at one time.
    /// </summary>
    private int _maxAsyncLoadCount;
    /// <summary>
    /// Requests started so far; they are always the first CurLoadingCount entries of the list,
    /// because new requests are appended at the end and starts go in list order.
    /// </summary>
    private int _loadingCount;

    public AssetRequestList(int maxAsyncLoadCount)
    {
        _maxAsyncLoadCount = maxAsyncLoadCount;
    }

    public int MaxAsyncLoadCount
    {
        get
        {
            return _maxAsyncLoadCount;
        }
    }
    public List<AssetRequest> List
    {
        get
        {
            return _requestList;
        }
    }

    public int CurLoadingCount
    {
        get { return _loadingCount; }
        set { _loadingCount = value; }
    }

    public void Clear()
    {
        if (_requestList.Count == 0)
            return;
    }
}

public class AssetRequestManager : Singleton<AssetRequestManager>
{
    private ResLoader _loader;
    /// <summary>
    /// Indexed by (int)AssetPriority; the three entries are made in Awake.
    /// </summary>
    private AssetRequestList[] _assetRequestList = new AssetRequestList[3];
    /// <summary>
    /// Requests returned by RecoverAsset, handed out again by CreateAsset.
    /// </summary>
    private Stack<AssetRequest> _freeRequestList = new Stack<AssetRequest>();

    /// <summary>
    /// Caps: queue 0 runs one load at a time, queue 1 two and queue 2 seven.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ///初始化异步加载请求队列
        _assetRequestList[0] = new AssetRequestList(1);
        _assetRequestList[1] = new AssetRequestList(2);
        _assetRequestList[2] = new AssetRequestList(7);
    }

    public void Init(ResLoader loader)
    {
        _loader = loader;
    }

    void Update()
    {
        // All three queues are served every frame, from index 2 down to 0.
        for (int i = 2; i >= 0; i--)
        {
            UpdateLoadingList((AssetPriority)i);
        }
    }

    //更新加载列表，最坏情况下更新多个优先级队列，所以要注意逻辑的执行量
    private int UpdateLoadingList(AssetPriority priority)
    {
        AssetRequestList requestList = _assetRequestList[(int)priority];
        if (requestList.List.Count == 0)
        {
            return 0;
        }

        int startIndex = requestList.CurLoadingCount;
        int listCount = requestList.List.Count;
        // Starts waiting requests until the cap. Example: cap 2, five queued, one loading starts
        // only index 1.
        int toEndIndex = Mathf.Min(requestList.MaxAsyncLoadCount, listCount);
        //启动请求
        for (int index = startIndex; index < toEndIndex; index++)
        {
            // Starting in list order keeps the started requests at the front of the list.
            requestList.List[index].StartLoadAsync();
            requestList.CurLoadingCount++;
        }

        //更新请求
        int i = 0;
        for (int count = 0; count < requestList.CurLoadingCount; ++count)
        {
            AssetRequest request = requestList.List[i];
            if (request.IsFinished())
            {
                FinishAssetRequest(requestList, i);
            }
            else
            {
                // i advances only for unfinished requests, because RemoveAt moves the next one
                // into slot i.
                i++;
            }
        }

        // Returns the number of requests still queued at this priority, started or not.
        return requestList.List.Count;
    }

    //启动异步加载
    public bool LoadAssetAsyn(string assetName, string path, AssetPriority priority, UnityAction<string, Object, object> action, object param)
    {
        // An index of -1 means no queue holds this asset name.
        int index = -1;
        AssetPriority findPriority = AssetPriority.Low;
        // Each name is in at most one queue, since duplicates are merged or cancelled below.
        bool findIsAsync = FindInLoadingList(assetName, out findPriority, out index);

        //从现存队列中寻找对象
        if (index != -1)
        {
            //找到的优先级不低于当前加载优先级，只需要更新请求委托和参数
            if (findPriority >= priority)
            {
                // Only the callback is replaced; the request keeps its queue position and
                // progress.
                UpdateFinishCallback(index, findPriority, action, param);
                return true;
            }

            //找到的优先级低于当前优先级，取消原有请求
            CancelLoadingRequest(findPriority, index);
        }

        //创建请求并加入队列
        AssetRequest request = CreateAsset();

        // Appended at the end, so the request starts only once the requests ahead of it in its
        // queue have started and a slot under the cap is free.
        List<AssetRequest> list = _assetRequestList[(int)priority].List;
        request.Init(path, assetName, action, param);
        list.Add(request);
        return true;
    }

    //从加载队列中查找是否有相同的请求正在加载，并返回优先级和索引
    private bool FindInLoadingList(string assetName, out AssetPriority priority, out int index)
    {
        // Stays at the last queue checked when no match is found, so callers must test index, not
        // priority.
        priority = AssetPriority.Low;
        index = -1;
        //从低优先级往高优先级查找
        for (int i = (int)priority; i < 3; i++)
        {
            priority = (AssetPriority)i;

            bool isFinished = GetRequestIsFinished(assetName, priority, out index);
            if (index != -1)
            {
                return isFinished;
            }
        }

        return false;
    }

    //依优先级查找并返回是否完成
    private bool GetRequestIsFinished(string assetName, AssetPriority priority, out int index)
    {
        index = -1;
        List<AssetRequest> requestList = _assetRequestList[(int)priority].List;
        for (int i = 0; i < requestList.Count; i++)
        {
            AssetRequest request = requestList[i];
            if (request.AssetName == assetName)
            {
                index = i;
                // Only the first request with this name is considered.
                bool isFinished = request.IsFinished();
                return isFinished;
            }
        }
        return false;
    }
    //取消正在进行的加载请求
    private void CancelLoadingRequest(AssetPriority priority, int index)
    {
        AssetRequestList requestList = _assetRequestList[(int)priority];

        //插入异步加载，那么记得更新状态
        if (index < requestList.CurLoadingCount)
        {
            requestList.CurLoadingCount--;
        }

        AssetRequest request = requestList.List[index];
        RecoverAsset(request);
        requestList.List.RemoveAt(index);
    }

    //更新回掉委托和参数
    private void UpdateFinishCallback(int index, AssetPriority priority, UnityAction<string, Object, object> action, object param)
    {
        // Works on the queue named by priority, the one FindInLoadingList reported.
        AssetRequestList requestList = _assetRequestList[(int)priority];
        AssetRequest request = requestList.List[index];
        request.ResetCallback(action, param);
    }

    private void FinishAssetRequest(AssetRequestList requestList, int index)
    {
        AssetRequest request = requestList.List[index];
        // The asset is read before the request is recycled and removed.
        Object asset = request.GetAsset();

        if (index < requestList.CurLoadingCount)
        {
            requestList.CurLoadingCount--;
        }
        RecoverAsset(request);
        requestList.List.RemoveAt(index);
        // The callback runs after the removal, so a new LoadAssetAsyn for the same name made
        // inside it queues a fresh request rather than matching this one.
        request.InvokeFinishedAction(asset);
    }

    private AssetRequest CreateAsset()
    {
        // Reused requests keep the class they were built with; Init at the call site resets their
        // state.
        if (_freeRequestList.Count > 0)
        {
            return _freeRequestList.Pop();
        }

        // Release builds get RuntimeAssetRequest, other builds EditorAssetRequest.
        if (AppConst.IsReleaseVer)
        {
            return new RuntimeAssetRequest();
        }
        else
        {
            return new EditorAssetRequest();
        }
    }

    private void RecoverAsset(AssetRequest request)
    {
        _freeRequestList.Push(request);
    }
}

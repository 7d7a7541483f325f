/*
 * Holds one prefab load and is pooled for reuse. Init fills in the fields and may start loading.
 * StartLoadAsync loads asynchronously from an asset bundle if AssetBundleManager has one by that
 * name, and from Resources otherwise. UpdateLoadAsync is polled until it reports done, and
 * FinishLoadAsync returns the loaded object, loading synchronously if needed. Clear resets every
 * field and releases the bundle when the load went through one. The request never invokes callback
 * or callback1 itself; they are stored for the code that drives it.
 */
using UnityEngine;
using System;

/// <summary>
///  GameObject加载相关数据
/// </summary>
public class PrefabRequest
{
    public string path;
    public string assetBundleName;
    public string prefabName;
    public Type type;
    // 是否是关键的资源，关卡相关资源都是关键的
    // 关卡中进行ClearTempPrefab期间，暂时只有关键资源的请求进行等待，其他的直接取消
    public bool isCritical;
    /// <summary>
    /// Set by the first Init overload; the second overload sets callback1 instead.
    /// </summary>
    public Callback<UnityEngine.Object, object> callback;

    // 异步参数
    private object param;

    public object Param
    {
        get { return param; }
    }

    ///<summary>
    /// 异步参数1
    ///</summary>
    private object param1;

    public object Param1
    {
        get { return param1; }
    }
    public Callback<UnityEngine.Object, object, object> callback1;

    // 异步handle
    private ResourceRequest _resourceRequest;
    private bool _isLoadFromAssetBundle;
    /// <summary>
    /// Chooses between LoadAssetBundleAsync and LoadAssetBundle in StartLoadAsync.
    /// </summary>
    private bool _isLoadAssetBundleAync;
    // 是否已经开始加载标记位
    private bool _isLoading;
    // 是否加载失败
    private bool _isLoadFailed;
    // 是否加载完成
    private bool _isLoaded;
    /// <summary>
    /// Set once the per-asset async load on the bundle cache has started, so that load is started
    /// only once.
    /// </summary>
    private bool _isLoadingAsset;
    // 本次加载开始时间
    private float _costTime;
    public void SetParam(object pa)
    {
        // A null argument keeps the previous value; only Clear resets both params.
        if (pa == null)
            return;

        param = pa;
    }

    public void SetParam1(object pa1)
    {
        if (pa1 == null)
            return;

        param1 = pa1;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="path">加载路径</param>
    /// <param name="assetBundleName">AssetBundle路径</param>
    /// <param name="prefabName">prefab名字</param>
    /// <param name="type">prefab类型</param>
    /// <param name="param">异步参数</param>
    public bool Init(string path, string assetBundleName, string prefabName, Type type, bool isCritical = false, Callback<UnityEngine.Object, object> callback = null, object param = null, bool isLoadAssetBundleAync = false, bool isLoadWhenInit = false)
    {
        this.path = path;
        this.assetBundleName = assetBundleName;
        this.prefabName = prefabName;
        this.type = type;
        this.isCritical = isCritical;
        this.callback = callback;
        this.param = param;

        // This overload leaves param1 and callback1 as they were.
        _isLoadAssetBundleAync = isLoadAssetBundleAync;

        _resourceRequest = null;
        _isLoadFromAssetBundle = false;
        _isLoading = false;
        _isLoaded = false;
        _isLoadFailed = false;
        _isLoadingAsset = false;

        // With isLoadWhenInit false (the default here), loading waits for an explicit
        // StartLoadAsync, and the UpdateLoadAsync call below returns false.
        if (isLoadWhenInit == true)
        {
            StartLoadAsync(true);
        }

        // Returns true only when the load already finished or failed during Init.
        return UpdateLoadAsync();
    }

    /// <summary>
    /// Same as the first Init, but for the three-argument callback1 and param1, and isLoadWhenInit
    /// defaults to true.
    /// </summary>
    public bool Init(string path, string assetBundleName, string prefabName, Type type, bool isCritical = false, Callback<UnityEngine.Object, object, object> callback = null, object param = null, object param1 = null, bool isLoadAssetBundleAync = false, bool isLoadWhenInit = true)
    {
        this.path = path;
        this.assetBundleName = assetBundleName;
        this.prefabName = prefabName;
        this.type = type;
        this.isCritical = isCritical;
        this.callback1 = callback;
        this.param = param;
        this.param1 = param1;

        _isLoadAssetBundleAync = isLoadAssetBundleAync;

        _resourceRequest = null;
        _isLoadFromAssetBundle = false;
        _isLoading = false;
        _isLoaded = false;
        _isLoadFailed = false;
        _isLoadingAsset = false;

        if (isLoadWhenInit == true)
        {
            StartLoadAsync(true);
        }

        return UpdateLoadAsync();
    }

    public void Clear()
    {
        // The bundle must be released before the fields are reset, because the release needs
        // assetBundleName.
        if (_isLoadFromAssetBundle)
        {
            AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;
            abm.ReleaseAssetBundle(assetBundleName);
        }

        path = null;
        assetBundleName = null;
        prefabName = null;
        type = null;
        isCritical = false;
        callback = null;
        callback1 = null;
        param = null;
        param1 = null;
        _resourceRequest = null;
        _isLoadFromAssetBundle = false;
        _isLoading = false;
        _isLoaded = false;
        _isLoadFailed = false;
        _isLoadingAsset = false;
        _isLoadAssetBundleAync = false;
    }

    /// <summary>
    /// 开始异步加载
    /// </summary>
    public void StartLoadAsync(bool isInit = false)
    {
        // Repeated calls do nothing, so loading starts only once per Init.
        if (_isLoading == true)
        {
            return;
        }

        _isLoading = true;

        AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;
        // Takes the bundle path if the manager knows a bundle by this name, and the Resources path
        // otherwise.
        if (abm.HasAssetBundle(assetBundleName) == true)
        {
            _isLoadFromAssetBundle = true;

            _costTime = Time.realtimeSinceStartup;

            if (_isLoadAssetBundleAync)
            {
                abm.LoadAssetBundleAsync(assetBundleName);
            }
            else
            {
                abm.LoadAssetBundle(assetBundleName);
            }

            AssetBundleCache abc = abm.FindAssetBundleCache(assetBundleName);
            // No cache entry after loading the bundle marks the request as failed.
            if (abc == null)
            {
                _isLoadFailed = true;
                if(Global.DEBUG)
                    UnityEngine.Debug.LogWarningFormat("PrefabRequest LoadAssetBundleAync Failed to load prefab {0} from asset bundle {1}!", prefabName, assetBundleName);
            }
            else
            {
                // If LoadAssetAsync returns false here, UpdateLoadAsync retries it on later polls.
                if (_isLoadingAsset == false && abc.LoadAssetAsync(prefabName) == true)
                {
                    _isLoadingAsset = true;
                    UpdateLoadAsync();
                }
            }
        }
        else
        {
            _isLoadFromAssetBundle = false;
            // The path is plain concatenation: path "Effects/" and prefabName "Hit" give
            // "Effects/Hit".
            string assetPath = path + prefabName;
            _resourceRequest = Resources.LoadAsync(assetPath, type);

            // A null request or null asset right after the call is treated as a failure.
            if (_resourceRequest == null || _resourceRequest.asset == null)
            {
                if (Global.DEBUG)
                    Debug.LogWarningFormat(" Resources.LoadAsync Failed to load prefab:{0} path:{1} ", prefabName, assetPath);
                _isLoadFailed = true;
            }
        }
    }

    /// <summary>
    /// 动态检查异步加载状态
    /// </summary>
    public bool UpdateLoadAsync()
    {
        // 是否有触发加载，如果没有则返回
        if (_isLoading == false)
        {
            // Loading has not started, so the request is not done.
            return false;
        }

        // 已经加载失败或者加载成功，表明已经处理完成，直接返回
        if (_isLoadFailed || _isLoaded)
        {
            // Finished and failed states stay set until Init or Clear runs.
            return true;
        }

        // 检查异步加载是否完成
        if (_isLoadFromAssetBundle == true)
        {
            AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;
            AssetBundleCache abc = abm.FindAssetBundleCache(assetBundleName);

            // A failure at the bundle level becomes a failure of the request.
            _isLoadFailed = abc.IsLoadFailed;

            if (_isLoadFailed)
            {
                UnityEngine.Debug.LogWarningFormat("Failed to load prefab: {0}, load from AssetBundle: {1} assetBundleName:{2} isLoadFailed.", prefabName, _isLoadFromAssetBundle, assetBundleName);
                return true;
            }

            // Retries starting the asset load if StartLoadAsync could not start it.
            if (_isLoadingAsset == false && abc.LoadAssetAsync(prefabName))
            {
                _isLoadingAsset = true;
            }

            // Counts as loaded only once the asset load has started and the cache reports it
            // finished.
            _isLoaded = _isLoadingAsset && abc.IsAyncLoadFnished(prefabName, true);
        }
        else
        {
            // On the Resources path, the request is done when Unity's ResourceRequest is.
            _isLoaded = _resourceRequest.isDone;
        }

        return _isLoadFailed || _isLoaded;
    }

    /// <summary>
    /// 完成一次异步加载，返回加载好的Object，如果没有异步加载会进行同步加载
    /// </summary>
    public UnityEngine.Object FinishLoadAsync(bool isForceSync = false)
    {
        if (_isLoadFailed)
        {
            return null;
        }

        AssetBundleManager abm = Singleton<AssetBundleManager>.Instance;

        // If loading never started, the source is chosen now. This also makes Clear release the
        // bundle when one is used.
        if (_isLoading == false)
        {
            _isLoadFromAssetBundle = abm.HasAssetBundle(assetBundleName);
        }

        UnityEngine.Object obj = null;
        if (_isLoadFromAssetBundle == true)
        {            
            AssetBundleCache abc = abm.FindAssetBundleCache(assetBundleName);
            if (abc == null)
            {
                // The bundle is not loaded yet, so both the bundle and the asset are loaded
                // synchronously.
                AssetBundleCache abc1 = abm.LoadAssetBundle(assetBundleName);
                if (abc1 != null)
                {
                    obj = abc1.LoadAssetSync(prefabName, true);
                }
            }
            else
            {
                bool isLoadFnished = abc.IsAyncLoadFnished(prefabName, false);
                if (isLoadFnished == true)
                {
                    // The async result is ready.
                    obj = abc.GetAssetAync(prefabName);
                }
                else if (isForceSync)
                {
                    // If the load is not finished and isForceSync is set, the asset is loaded
                    // synchronously. Without isForceSync the result stays null.
                    obj = abc.LoadAssetSync(prefabName, true);
                }
            }
        }
        else
        {
            if(_resourceRequest == null)
            {
                // No async request was made, so the prefab is loaded synchronously from Resources.
                obj = Resources.Load(path + prefabName, type);
            }
            else
            {
                obj = _resourceRequest.asset;
            }
        }

        if (obj == null)
        {
            if(Global.DEBUG)
                Debug.LogWarningFormat("Failed to load prefab: {0}, load from AssetBundle: {1} _isLoadFromAssetBundle:{2}", prefabName, assetBundleName, _isLoadFromAssetBundle);
        }

        return obj;
    }
}

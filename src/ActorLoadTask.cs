/*
 * Loads or unloads one actor prefab through ActorResourceManager as a task that advances only when
 * Tick is called repeatedly. The first Tick sends the async load or the delayed unload request and
 * marks the task running. Each later Tick asks the manager whether the request is done, and that
 * sets finished, which also clears running. Init resets all state, so an instance can be reused,
 * and Cancel acts only on unload tasks that have started.
 */
using UnityEngine;

public class ActorLoadTask
{
    private string _prefab; 
    private bool _isLoad;
    private bool _isForceLoad;
    private ResourcePriority _priority;
    private float _unloadDelay;

    private bool _isRunning;
    private bool _isFinished;

    public ActorLoadTask(string prefab, bool isLoad, bool isForceLoad = true, ResourcePriority priority = ResourcePriority.High, float unloadDelay = 0f)
    {
        Init(prefab, isLoad, isForceLoad, priority, unloadDelay);
    }

    public void Init(string prefab, bool isLoad, bool isForceLoad = true, ResourcePriority priority = ResourcePriority.High, float unloadDelay = 0f)
    {
        _prefab = prefab;
        _isLoad = isLoad;
        _isForceLoad = isForceLoad;
        _priority = priority;
        _unloadDelay = unloadDelay;

        _isRunning = false;
        // Clearing both flags makes the next Tick send the request again, even if this object ran
        // a task before.
        _isFinished = false;
    }

    public void Tick()
    {
        if (IsFinished)  // 已完成
            return;

        ActorResourceManager resMgr = Singleton<ActorResourceManager>.Instance;
        
        // The first Tick only sends the request and never checks for completion, so any task needs
        // at least two Ticks to finish.
        if (!IsRunning)
        {
            IsRunning = true;

            if (_isLoad)  // 加载
            {
                resMgr.LoadPrefabAsync(_prefab, _isForceLoad);
            }
            else  // 卸载
            {
                resMgr.UnloadPrefab(_prefab, _unloadDelay, true);
            }
        }
        else
        {
            if (_isLoad)  // 加载
            {
                // This is polled on every Tick with the same force flag used for the request, and
                // stays false until the manager reports the prefab loaded.
                IsFinished = resMgr.IsPrefabLoaded(_prefab, true, _isForceLoad);
                if (IsFinished && Global.LOG)
                    Debug.Log(string.Format("Finished load actor: {0}, {1}.", _prefab, Time.unscaledTime));
            }
            else  // 卸载
            {
                IsFinished = resMgr.IsActorPrefabUnloaded(_prefab);
                if (IsFinished && Global.LOG)
                    Debug.Log(string.Format("Finished unload actor: {0}, {1}.", _prefab, Time.unscaledTime));
            }
        }
    }

    public void Cancel()
    {
        // A task that never started has sent no request, so it stays unfinished and nothing is
        // cancelled.
        if (!IsRunning)
            return;

        if (_isLoad)  // 加载
        {
            // 加载不取消
        }
        else  // 卸载
        {
            Singleton<ActorResourceManager>.Instance.CancelUnloadPrefab(_prefab);
            // The IsFinished setter also clears IsRunning, so later Ticks return at once.
            IsFinished = true;
        }
    }

    public string Prefab { get { return _prefab; } }
    public bool IsLoad { get { return _isLoad; } }
    public bool IsForceLoad { get { return _isForceLoad; } }
    public ResourcePriority Priority { get { return _priority; } }
    public bool IsRunning { get { return _isRunning; } private set { _isRunning = value;  } }
    /// <summary>
    /// Setting finished forces running to false, so the two flags are never true together.
    /// </summary>
    public bool IsFinished { get { return _isFinished; } private set { _isFinished = value; if (_isFinished) _isRunning = false; } }
}

/*
 * Keeps one ActorResource per base prefab name and drives loading, spawning, prespawning,
 * despawning and unloading of actor prefabs through the ResourcesManager singleton. A prefab name
 * maps to a base name by cutting at the first '-', and the result is cached, so 'Hero-Anim' shares
 * the 'Hero' resource. An unload either runs at once or is queued as a timed task in a slot list,
 * which a timer polls every 0.2 seconds of unscaled time. A prefab that has not finished loading
 * gets at least a 0.5 second delay. When a level starts loading, queued tasks are dropped and
 * every tracked resource is unloaded and forgotten; when a level finishes, pending tasks run at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActorResourceManager : Singleton<ActorResourceManager>
{
    public const string GLOBAL_BATTLE_RESOURCE = "Battle";
    public const string GLOBAL_BATTLE_EXTRA_RESOURCE = "BattleExtra";
    public const string BUFF_EFFECT_RESOURCE = "Buff";
    public const string GLOBAL_BATTLE_RESOURCE_TEXTURE = "Battle-Texture";
    public const string GLOBAL_BATTLE_EXTRA_RESOURCE_TEXTURE = "BattleExtra-Texture";
    public const string BUFF_EFFECT_RESOURCE_TEXTURE = "Buff-Texture";

    public const char POSTFIX_SEPARATOR = '-';
    public const string ANIMATION_POSTFIX = "-Anim";
    public const string TEXTURE_POSTFIX = "-Texture";
    public const string SOUND_OP_POSTFIX = "-Op";
    public const string SAFE_PREFAB_POSTFIX = "_Safe";
    public const string INSTANCE_POSTFIX = "(Clone)";

    public const string TEXTURE_NORMAL_POSTFIX = "normal";
    public const string TEXTURE_SAFE_POSTFIX = "safe";

    /// <summary>
    /// Default wait in seconds before DespawnEx queues an unload, used once the last spawned
    /// instance of a prefab is gone.
    /// </summary>
    public const float DEFAULT_UNLOAD_DELAY = 1.0f;
    public const float AUTO_UNLOAD_DELAY = 3f;    
    /// <summary>
    /// Minimum delay in seconds forced on an immediate unload request whose prefab has not finished
    /// loading, so Tick retries it later.
    /// </summary>
    public const float LOADING_DELAY = 0.5f;
    public const float MAX_ACTOR_POOL_NUM = 5;

    /// <summary>
    /// A pending delayed unload. A slot whose prefabName is string.Empty is free; free slots stay
    /// in the list and are reused rather than removed.
    /// </summary>
    public struct ActorUnloadTask
    {
        public string prefabName;
        public float delay;
        /// <summary>
        /// Time.realtimeSinceStartup when queued. A task queued at 10.0 with delay 1.0 fires on the
        /// first 0.2 second poll after 11.0.
        /// </summary>
        public float startTime;
        public bool isSimpleValidate;

        public ActorUnloadTask(string prefabName, float delay, float startTime, bool isSimpleValidate)
        {
            this.prefabName = prefabName;
            this.delay = delay;
            this.startTime = startTime;
            this.isSimpleValidate = isSimpleValidate;
        }
    }

    private ActorAnimatorHash _actorAnimatorHash;

    /// <summary>
    /// Keyed by base prefab name. GetActorResource creates entries on demand, and all entries are
    /// dropped when a level starts loading.
    /// </summary>
    private Dictionary<string, ActorResource> _actorResourceDict = new Dictionary<string, ActorResource>();
    /// <summary>
    /// Memo from prefab name to base prefab name, filled by GetBasePrefabName and cleared on level
    /// unload.
    /// </summary>
    private Dictionary<string, string> _prefabBasePrefabDict = new Dictionary<string, string>();
    /// <summary>
    /// Variant prefab names spawned or prespawned under a base pool; their assets are unloaded one
    /// by one on level unload.
    /// </summary>
    private List<string> _otherPrefabs = new List<string>();
    private List<ActorUnloadTask> _unloadTaskList = new List<ActorUnloadTask>();
    /// <summary>
    /// Counts occupied slots only. When it equals the list length no slot is free, so a new task is
    /// appended.
    /// </summary>
    private int _unloadTaskCount;

    private ActorAttackState _curAttack;
    private bool _isIgnoreTimeScale;
    private TimerEvent _timer;
    private bool _isAutoUnload;
    private bool _isLevelUnloading;

    public ActorAttackState CurAttack
    {
        set { _curAttack = value; }
        get { return _curAttack; }
    }

    public bool IsIgnoreTimeScale
    {
        set { _isIgnoreTimeScale = value; }
        get { return _isIgnoreTimeScale; }
    }

    public ActorAnimatorHash ActorAnimatorHash
    {
        get { return _actorAnimatorHash; }
    }

    public bool IsAutoUnload
    {
        set { _isAutoUnload = value; }
        // Auto unload applies when memory optimisation or the stored flag is on, but never in the
        // main level or during OnLevelUnload. The setter stores only the flag, so reading the
        // property back can still give false.
        get { return (Singleton<MemoryManager>.Instance.EnableOptimize || _isAutoUnload) && !Singleton<LevelManager>.Instance.IsMainLevel && !_isLevelUnloading; }
    }

    protected override void Awake()
    {
        base.Awake();

        _actorAnimatorHash = new ActorAnimatorHash();
        // Animator hashes are computed once here and shared by all actors through
        // ActorAnimatorHash.
        _actorAnimatorHash.idleStateHash = Animator.StringToHash("Base Layer.stand");
        _actorAnimatorHash.skillAttackParamHash = Animator.StringToHash("skillAttack");
        _actorAnimatorHash.skillAttackP2ParamHash = Animator.StringToHash("skillAttackP2");
        _actorAnimatorHash.attackIdParamHash = Animator.StringToHash("attackId");

        var levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;
        levelMgr.LevelFinishedEvent += OnLevelFinished;
        // Polling runs on unscaled time, so delayed unloads keep counting down regardless of
        // Time.timeScale.
        _timer = Singleton<TimerEventMgr>.Instance.Add(0.0f, Tick, 0, 0.2f, TimeType.Unscaled);
    }

    protected override void OnDestroy()
    {
        var levelMgr = Singleton<LevelManager>.Instance;
        // The instance can be null here, as the check allows, and then unsubscribing is skipped.
        if(levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
            levelMgr.LevelFinishedEvent -= OnLevelFinished;
        }

        if(_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
        base.OnDestroy();
    }

    private void Tick()
    {
        // Skips the scan when no slot is occupied.
        if (_unloadTaskCount == 0)
        {
            return;
        }
        var count = _unloadTaskList.Count;
        for (int i = 0; i < count; i++)
        {
            ActorUnloadTask task = _unloadTaskList[i];
            string prefabName = task.prefabName;
            if (prefabName != string.Empty)
            {
                // The slot is freed before unloading. If the prefab is still loading, UnloadPrefab
                // requeues it with at least a 0.5 second delay into a free slot.
                if (Time.realtimeSinceStartup - _unloadTaskList[i].startTime > _unloadTaskList[i].delay)
                {
                    RemoveUnloadPrefabTask(i);
                    UnloadPrefab(prefabName, 0f, task.isSimpleValidate);
                }
            }
        }
    }

    private void OnLevelUnload(string level)
    {
        // Set first so that IsAutoUnload reads false for the whole unload, and AddUnloadTask
        // queues nothing while resources are torn down. The stored flag is also cleared, so auto
        // unload stays off after the level change until it is set again.
        _isLevelUnloading = true;
        IsAutoUnload = false;

        // Clear unload prefab task list.
        int count = _unloadTaskList.Count;
        // Pending tasks are discarded rather than run, because every resource is unloaded below
        // anyway.
        if (_unloadTaskCount != 0)
        {
            for (int i = 0; i < count; i++)
            {
                string prefabName = _unloadTaskList[i].prefabName;
                if (prefabName != string.Empty)
                {
                    var item = _unloadTaskList[i];
                    item.prefabName = string.Empty;
                    _unloadTaskList[i] = item;
                }
            }
            _unloadTaskCount = 0;
        }

        float startTime = Time.realtimeSinceStartup;
        // The values are copied into a pooled list so they can be sorted and walked by index; the
        // list goes back to the pool afterwards.
        List<ActorResource> actorResourceList = ListPool<ActorResource>.Get();
        actorResourceList.AddRange(_actorResourceDict.Values);
        count = actorResourceList.Count;
        if (Singleton<MemoryManager>.Instance.EnableOptimize)
        {
            // With memory optimisation, resources are handled in ActorResource.Compare order.
            // Those below Important priority are also marked as not having their prefabs loaded.
            actorResourceList.Sort(ActorResource.Compare);
            for (int i = 0; i < count; i++)
            {
                ActorResource actorResource = actorResourceList[i];
                string basePrefabName = actorResource.BasePrefabName;

                if ((int)actorResource.PrefabPriority < (int)PrefabPriority.Important)
                {
                    actorResource.IsPrefabsLoaded = false;
                }
                actorResource.UnloadResources(string.Empty, true);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                ActorResource actorResource = actorResourceList[i];
                string basePrefabName = actorResource.BasePrefabName;                
                if (!IsPrespawned(basePrefabName))
                {
                    // Without optimisation, each base prefab is prespawned with one instance
                    // before unloading if it has no pool yet.
                    PreSpawn(basePrefabName, 1, false, false);
                }
                actorResource.UnloadResources(string.Empty, true);
            }
        }

        ListPool<ActorResource>.Release(actorResourceList);
        // Variant assets recorded by Spawn and PreSpawn are unloaded one by one, then all tracking
        // state is cleared so the next level starts empty.
        for (int i = 0; i < _otherPrefabs.Count; i++)
        {
            Singleton<ResourcesManager>.Instance.UnloadAsset(_otherPrefabs[i]);
        }
        _otherPrefabs.Clear();
        _actorResourceDict.Clear();
        _prefabBasePrefabDict.Clear();
        if (Global.LOG)
        {
            Debug.Log("Unload all actor resources, cost: " + (Time.realtimeSinceStartup - startTime));
        }
        // Only the unloading flag is reset; the stored auto-unload flag stays false from above.
        _isLevelUnloading = false;
    }

    /// <summary>
    /// When a level ends, every pending unload runs at once instead of waiting out its delay.
    /// </summary>
    private void OnLevelFinished()
    {
        // Clear unload prefab task list.
        if (_unloadTaskCount != 0)
        {
            int count = _unloadTaskList.Count;
            for (int i = 0; i < count; i++)
            {
                ActorUnloadTask task = _unloadTaskList[i];
                string prefabName = task.prefabName;
                if (prefabName != string.Empty)
                {                    
                    RemoveUnloadPrefabTask(i);
                    UnloadPrefab(prefabName, 0f, task.isSimpleValidate);                    
                }
            }
        }
    }

    /// <summary>
    /// Instance names are trimmed at '(Clone)' and then at the first '-'; 'Hero-Anim(Clone)' gives
    /// 'Hero'. The ActorResource is created if missing.
    /// </summary>
    public ActorAnimations GetActorAnimations(string prefabName)
    {
        int index = prefabName.IndexOf(INSTANCE_POSTFIX);
        if (index >= 0)
        {
            prefabName = prefabName.Substring(0, index);
        }
        string basePrefabName = GetBasePrefabName(prefabName);
        return GetActorResource(basePrefabName).GetAnimations();
    }

    public ActorTextures GetActorTextures(string prefabName)
    {
        int index = prefabName.IndexOf(INSTANCE_POSTFIX);
        if (index >= 0)
        {
            prefabName = prefabName.Substring(0, index);
        }
        string basePrefabName = GetBasePrefabName(prefabName);
        return GetActorResource(basePrefabName).GetTextureList();
    }

    /// <summary>
    /// Static form of the same trimming that neither uses the cache nor touches resources;
    /// 'Hero-Texture(Clone)' gives 'Hero'.
    /// </summary>
    public static string GetActorPrefabName(string prefabName)
    {
        int index = prefabName.IndexOf(INSTANCE_POSTFIX);
        if (index >= 0)
        {
            prefabName = prefabName.Substring(0, index);
        }
        int separatorIndex = prefabName.IndexOf(POSTFIX_SEPARATOR);
        prefabName = separatorIndex >= 0 ? prefabName.Substring(0, separatorIndex) : prefabName;
        return prefabName;
    }

    /// <summary>
    /// Creates and registers an empty ActorResource on first request, so any lookup through this
    /// method adds an entry. FindActorResource is the read-only alternative and returns null
    /// instead.
    /// </summary>
    public ActorResource GetActorResource(string basePrefabName)
    {
        ActorResource resource = null;
        if (!_actorResourceDict.TryGetValue(basePrefabName, out resource))
        {
            resource = new ActorResource(basePrefabName);
            _actorResourceDict.Add(basePrefabName, resource);
        }
        return resource;
    }

    private ActorResource FindActorResource(string basePrefabName)
    {
        ActorResource resource = null;
        _actorResourceDict.TryGetValue(basePrefabName, out resource);
        return resource;
    }
    
    public void LoadPrefabAsync(string prefabName, bool forcePreload = false)
    {
        // Queues the asset load with ResourcesManager, then starts loading the actor's own
        // resources under the base name.
        Singleton<ResourcesManager>.Instance.PreLoadAssetAsyn<Transform>(prefabName);
        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = GetActorResource(basePrefabName);
        actorResource.LoadAsync(forcePreload, true);
    }

    /// <summary>
    /// True only when the asset itself has finished loading and the base ActorResource reports
    /// loaded for the given options. The second check creates the resource entry if it is absent.
    /// </summary>
    public bool IsPrefabLoaded(string prefabName, bool isIncludeOtherPrefabs = true, bool isPreloadResource = true)
    {
        if (!Singleton<ResourcesManager>.Instance.IsFinishLoad(prefabName))
        {
            return false;
        }
        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = GetActorResource(basePrefabName);
        return actorResource.IsLoaded(isIncludeOtherPrefabs, isPreloadResource);
    }

    /// <summary>
    /// Frees a slot by blanking its name rather than removing it, which keeps indices stable during
    /// the Tick and OnLevelFinished scans.
    /// </summary>
    private void RemoveUnloadPrefabTask(int index)
    {
        ActorUnloadTask task = _unloadTaskList[index];
        task.prefabName = string.Empty;
        _unloadTaskList[index] = task;
        _unloadTaskCount--;
    }

    /// <summary>
    /// True when no task is queued under this exact name; the name is compared as given, not
    /// reduced to a base name.
    /// </summary>
    public bool IsActorPrefabUnloaded(string prefabName)
    {
        return GetUnloadPrefabTaskIndex(prefabName) == -1;
    }

    /// <summary>
    /// Linear scan returning the first slot with this name, or -1.
    /// </summary>
    private int GetUnloadPrefabTaskIndex(string prefabName)
    {
        for (int i = 0; i < _unloadTaskList.Count; i++)
        {
            if (_unloadTaskList[i].prefabName == prefabName)
            {
                return i;
            }
        }
        return -1;
    }

    public void UnloadPrefab(string prefabName, float delay = 0.0f, bool isSimpleValidate = true)
    {
        // An immediate request for a prefab that has not finished loading (preload resources not
        // counted) becomes a delayed one: a delay of 0 becomes 0.5.
        if (delay == 0.0f && !IsPrefabLoaded(prefabName, true, false))
        {
            if (Global.LOG)
            {
                Debug.Log($"{prefabName} Wait for loading finish for unload!");
            }

            if (delay < LOADING_DELAY)
            {
                delay = LOADING_DELAY;
            }
        }

        // A positive delay queues or restarts a timed task. A negative delay skips the loading
        // check and unloads at once, like zero.
        if (delay > 0.0f)
        {
            UnloadPrefabAfterSeconds(prefabName, delay, isSimpleValidate);
        }
        else
        {
            UnloadPrefabImpl(prefabName, isSimpleValidate);
        }
    }

    /// <summary>
    /// Removes only a queued delayed unload; an unload already performed is not undone.
    /// </summary>
    public void CancelUnloadPrefab(string prefabName)
    {
        int index = GetUnloadPrefabTaskIndex(prefabName);
        if (index == -1)
        {
            return;
        }

        if (Global.LOG)
        {
            Debug.Log($"Cancel unload prefab: {prefabName}, {Time.unscaledTime}.");
        }
        RemoveUnloadPrefabTask(index);
    }

    private void UnloadPrefabAfterSeconds(string prefabName, float delay, bool isSimpleValidate)
    {
        // Requeuing a name that is already queued restarts its timer with the new delay and
        // options instead of adding a second slot.
        int index = GetUnloadPrefabTaskIndex(prefabName);
        if (index != -1)
        {
            _unloadTaskList[index] = new ActorUnloadTask(prefabName, delay, Time.realtimeSinceStartup, isSimpleValidate);
            return;
        }

        ActorUnloadTask task = new ActorUnloadTask(prefabName, delay, Time.realtimeSinceStartup, isSimpleValidate);
        // When every slot is occupied the list grows; otherwise the first blank slot is reused.
        if (_unloadTaskCount == _unloadTaskList.Count)
        {
            _unloadTaskList.Add(task);
            _unloadTaskCount++;
        }
        else
        {
            // Find an empty task slot.
            for (int i = 0; i < _unloadTaskList.Count; i++)
            {
                if (_unloadTaskList[i].prefabName == string.Empty)
                {
                    _unloadTaskList[i] = task;
                    _unloadTaskCount++;
                    break;
                }
            }
        }

        if (Global.LOG)
        {
            Debug.Log($"Add unload actor prefab task: {prefabName}, {delay}, {Time.unscaledTime}.");
        }
    }

    private void UnloadPrefabImpl(string prefabName, bool isSimpleValidate)
    {
        // Unload
        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = GetActorResource(basePrefabName);
        bool isBasePrefabAllDespawned = IsAllDespawned(prefabName);
        bool isActorResourcesDespawned = actorResource.IsAllDespawned();
        // Every base-prefab instance must be despawned. A strict request (isSimpleValidate false)
        // also needs all of the actor's resources despawned. If either fails, the unload is
        // dropped, not retried.
        if (!isBasePrefabAllDespawned || !isSimpleValidate && !isActorResourcesDespawned)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning($"Prefab {prefabName} isBasePrefabAllDespawned:{isBasePrefabAllDespawned}, isActorResourcesDespawned:{isActorResourcesDespawned} isSimpleValidate:{isSimpleValidate} skip the unload task!");
            }

            return;
        }
        // A pool with one instance is created for the prefab if it has none, before its resources
        // are unloaded.
        if (!IsPrespawned(prefabName))
        {
            PreSpawn(prefabName, 1, false, false);
        }

        actorResource.UnloadResources(string.Empty, true);

        bool needManualGC = false;
        // With optimisation on, unused spawn pools are destroyed, and a garbage collection is
        // forced when that call reports true.
        if (Singleton<MemoryManager>.Instance.EnableOptimize)
        {
            needManualGC = DestroyUnusedSpawnPool();
            if (needManualGC)
            {
                MemoryManager.GCCollect();
            }
        }
    }

    public Transform Spawn(string prefabName, Vector3 position, bool isIncludePrefabs = true)
    {
        // Spawns with no rotation and no parent.
        return Spawn(prefabName, position, Quaternion.identity, null, isIncludePrefabs);
    }

    public Transform Spawn(string prefabName, Vector3 position, Quaternion rotation, Transform parent = null, bool isIncludePrefabs = true)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        // Loads the base actor resource before spawning. Each spawn of a variant name that has no
        // prespawned pool records that name for per-asset unload at level change.
        GetActorResource(basePrefabName).Load(true, isIncludePrefabs);
        if (prefabName != basePrefabName && !IsPrespawned(prefabName))
        {
            _otherPrefabs.Add(prefabName);
        }
        return Singleton<ResourcesManager>.Instance.Spawn(basePrefabName, prefabName, position, rotation, parent);
    }

    /// <summary>
    /// Like Spawn, but calls Load with its default second argument and never records the variant
    /// name for per-asset unload.
    /// </summary>
    public Transform SpawnEx(string prefabName, Vector3 position)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        GetActorResource(basePrefabName).Load(true);

        return Singleton<ResourcesManager>.Instance.Spawn(basePrefabName, prefabName, position, Quaternion.identity);
    }

    public bool IsPrespawned(string prefabName)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        return Singleton<ResourcesManager>.Instance.IsPreSpawned(basePrefabName, prefabName);
    }

    /// <summary>
    /// A variant name gets its own pool under the base pool when forced or not yet prespawned. The
    /// actor resource is then prespawned with the same count and force flags.
    /// </summary>
    public void PreSpawn(string prefabName, int preloadCount, bool forcePreSpawn = true, bool forcePreload = true)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        if (prefabName != basePrefabName)
        {
            if (forcePreSpawn || !IsPrespawned(prefabName))
            {
                Singleton<ResourcesManager>.Instance.PreSpawn(basePrefabName, prefabName, preloadCount);
                _otherPrefabs.Add(prefabName);
            }
        }

        ActorResource actorResource = GetActorResource(basePrefabName);
        actorResource.PreSpawn(preloadCount, forcePreSpawn, forcePreload);
        
        if (Singleton<MemoryManager>.Instance.EnableOptimize)
        {
            DestroyUnusedSpawnPool();
        }
    }

    public void Despawn(Transform instance)
    {
        // The instance name minus '(Clone)' gives the prefab name, which is reduced to its base
        // pool key.
        Singleton<ResourcesManager>.Instance.Despawn(GetBasePrefabName(GetPrefabName(instance)), instance);
    }

    public void DespawnEx(Transform instance, float unloadDelay = DEFAULT_UNLOAD_DELAY)
    {
        string prefabName = GetPrefabName(instance);
        int spawnedCount = Singleton<ResourcesManager>.Instance.DespawnEx(GetBasePrefabName(prefabName), instance);
        // When no spawned instances remain, a simple-validated unload is queued after unloadDelay
        // seconds, whether or not auto unload is on.
        if(spawnedCount == 0)
        {
            UnloadPrefabAfterSeconds(prefabName, unloadDelay, true);
        }
    }

    public void DespawnAllInstance(string prefabName)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = GetActorResource(basePrefabName);
        actorResource.DespawnAllInstance();
    }

    public void DespawnFxInstance(string prefabName)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = GetActorResource(basePrefabName);
        actorResource.DespawnFxInstance();
    }    

    public bool IsAllDespawned(string prefabName)
    {
        return Singleton<ResourcesManager>.Instance.GetSpawnedCount(GetBasePrefabName(prefabName), prefabName) == 0;
    }

    private bool DestroyUnusedSpawnPool()
    {
        return false;
    }

    /// <summary>
    /// The base name is the text before the first '-', or the whole name if there is none;
    /// 'Hero-Anim' gives 'Hero'. Every result is memoised, and '(Clone)' is not stripped.
    /// </summary>
    public string GetBasePrefabName(string prefabName)
    {
        string basePrefabName;
        if (!_prefabBasePrefabDict.TryGetValue(prefabName, out basePrefabName))
        { 
            int index = prefabName.IndexOf(POSTFIX_SEPARATOR);
            basePrefabName = index >= 0 ? prefabName.Substring(0, index) : prefabName;
            _prefabBasePrefabDict.Add(prefabName, basePrefabName);            
        }
        return basePrefabName;
    }

    /// <summary>
    /// Cuts an instance name at '(Clone)' without reducing it to a base name.
    /// </summary>
    private string GetPrefabName(Transform instance)
    {
        string name = instance.name;
        int index = name.IndexOf(INSTANCE_POSTFIX);
        string prefabName = index >= 0 ? name.Substring(0, index) : name;
        return prefabName;
    }

    /// <summary>
    /// Queues a strict unload of the base prefab only when auto unload is on, the actor resource
    /// already exists and no instance of this prefab remains spawned. The delay is the resource's
    /// UnloadDelay, or 0 once the level has finished, which still waits for the next Tick.
    /// </summary>
    public void AddUnloadTask(string prefabName)
    {
        if (!IsAutoUnload)
        {
            return;
        }

        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = FindActorResource(basePrefabName);
        if (actorResource == null)
        {
            return;
        }
        float delay = Singleton<LevelManager>.Instance.IsFinished ? 0.0f : actorResource.UnloadDelay;
        if (Singleton<ResourcesManager>.Instance.GetSpawnedCount(basePrefabName, prefabName) > 0)
        {
            return;
        }
        UnloadPrefabAfterSeconds(basePrefabName, delay, false);
    }

    /// <summary>
    /// Creates the actor resource if needed and returns its SharedResourceList.
    /// </summary>
    public List<ActorSharedResource> GetSharedResourceList(string prefabName)
    {
        string basePrefabName = GetBasePrefabName(prefabName);
        ActorResource actorResource = GetActorResource(basePrefabName);
        return actorResource.SharedResourceList;
    }
}

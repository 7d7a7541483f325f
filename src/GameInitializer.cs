/*
 * Boots the game in one of two modes chosen by isLoadAllOnInit: synchronously in Awake and Start,
 * loading configs, prefabs and templates up front, or through the GameInitAsync coroutine, which
 * loads the first prefabs, configs and first level asynchronously. Each mode raises
 * GameLoadedEvent and then GameInitEvent as its stages complete. Once loading has reached that
 * point, the class listens to LoginManager state changes to log in, start the game or return to
 * the login level. In async mode, the game-start step first preloads configured prefabs in
 * GameStartAsync and waits for initialization. A timer-driven queue of AsyncTask objects runs
 * thread-pool callbacks one at a time and lets callers block on a given task.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DG.Tweening;

public class GameInitializer : Singleton<GameInitializer>
{
    /// <summary>
    /// When true, Awake loads everything synchronously and Start loads firstLevel with
    /// LevelLoader.LoadLevel; when false, Start runs GameInitAsync instead.
    /// </summary>
    public bool isLoadAllOnInit = false;

    // 关卡加载机制
    [Tooltip("游戏首次进入时前先读取的预设")]
    public List<string> firstLoadPrefabList;
    [Tooltip("游戏首次进入时前先载入的关卡")]
    public string firstLevel = string.Empty;
    [Tooltip("游戏首次进入时前先载入的关卡")]
    public string loginLevel = "Login";

    // 资源预加载机制
    [Tooltip("实际游戏开始前优先异步加载的资源")]
    public List<string> gameStartAsyncPreloadConfigList;
    [Tooltip("游戏初始化完成后等待x秒，开启实际游戏开始前优先异步加载的资源不会被阻塞")]
    public float preloadOnGameInitWaitTime = 5;
    [Tooltip("实际游戏开始前预加载的资源")]
    public List<string> gameStartPreloadConfigList;
    [Tooltip("实际游戏开始前预实例化的资源")]
    public List<string> gameStartPreloadPrefabList;

    /// <summary>
    /// Pending firstLoadPrefabList loads: set to the list count before the loads are issued,
    /// decremented by each completion callback, and polled by GameInitAsync until it reaches zero.
    /// </summary>
    private int _asyncLoadCount = 0;
    /// <summary>
    /// Pending loads started by GameStartAsync, summed over both preload lists and counted down by
    /// their callbacks.
    /// </summary>
    private int _asyncGameStarLoadCount = 0;
    private bool _isGameLoaded = false;
    private bool _isGameInit = false;
    /// <summary>
    /// Set once GameStartAsync finishes, so a later GameStart state, such as after logging in
    /// again, does not issue the preload loads a second time.
    /// </summary>
    private bool _gameStartPreloaded = false;

    /// <summary>
    /// Last id handed out by AddAsyncTask; ids start at 1 and rise by one per task.
    /// </summary>
    private int _asyncTaskId = 0;
    /// <summary>
    /// FIFO queue: only the head task is ever begun, and finished tasks are removed from the front
    /// by AsyncTaskTick.
    /// </summary>
    private List<AsyncTask> _asyncTaskList = new List<AsyncTask>();
    // 异步任务计时器
    private TimerEvent _asyncTaskTimer;

    public event Callback GameLoadedEvent;
    public event Callback GameInitEvent;

    public bool IsGameLoaded
    {
        get { return _isGameLoaded; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Dotween设置
        DOTween.defaultRecyclable = true;
        // Together with the line above, tweens created afterwards default to being recyclable and
        // to ignoring Time.timeScale.
        DOTween.defaultTimeScaleIndependent = true;

        // In this mode both events fire inside Awake, and the login listener is attached only
        // after them, so login states are never handled before everything is loaded.
        if (isLoadAllOnInit)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Load all global components on init for protype.");
            }
            LoadAllAssetsOnInit();
            OnGameLoaded();
            OnGameInit();
            Singleton<LoginManager>.Instance.OnLoginStateChangedEvent += OnLoginStateChanged;
        }
    }

    /// <summary>
    /// Synchronous counterpart of the async startup and game-start loads. It preloads configs,
    /// instantiates the first prefabs, loads the full and random-name configs, preloads the
    /// game-start configs and instantiates the game-start prefabs. It then loads the conversation
    /// config and the task, passive skill and buff templates.
    /// </summary>
    private void LoadAllAssetsOnInit()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.PreloadConfigAsset();
        ResourcesManager resourceMgr = Singleton<ResourcesManager>.Instance;
        for (int i = 0, iMax = firstLoadPrefabList.Count; i < iMax; ++i)
        {
            Transform resPrefab = resourceMgr.LoadAsset<Transform>(firstLoadPrefabList[i]);
            ResourcesManager.CreateInstance(resPrefab);
        }

        configMgr.LoadConfigAsset();
		configMgr.LoadRandomNameConfigAsset();
        for (int i = 0, iMax = gameStartPreloadConfigList.Count; i < iMax; ++i)
        {
            resourceMgr.PreLoadAsset<Transform>(gameStartPreloadConfigList[i]);
        }
        for (int i = 0, iMax = gameStartPreloadPrefabList.Count; i < iMax; ++i)
        {
            Transform resPrefab = resourceMgr.LoadAsset<Transform>(gameStartPreloadPrefabList[i]);
            ResourcesManager.CreateInstance(resPrefab);
        }

        configMgr.LoadConversationConfig();
        Singleton<TaskManager>.Instance.LoadTemplate();
        Singleton<PassiveSkillManager>.Instance.LoadTemplate();
        Singleton<BuffManager>.Instance.LoadTemplate();
    }

    private void Start()
    {
        float startTime = Time.realtimeSinceStartup;
        if (isLoadAllOnInit)
        {
            if (firstLevel != string.Empty)
            {
                Singleton<LevelLoader>.Instance.LoadLevel(firstLevel, true);
            }
        }
        else
        {
            // The async path defers everything, including the first level, to the coroutine.
            StartCoroutine(GameInitAsync());
        }
    }

    protected override void OnDestroy()
    {
        // Removing a handler that was never added to a C# event has no effect, so this is done
        // whether or not loading got far enough to subscribe.
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnLoginStateChangedEvent -= OnLoginStateChanged;
        }

        // Stops AsyncTaskTick from being called after this object is destroyed.
        if (_asyncTaskTimer != null)
        {
            _asyncTaskTimer.Cancel();
            _asyncTaskTimer = null;
        }

        base.OnDestroy();
    }

    #region 异步任务
	/// <summary>
	/// Wraps one WaitCallback that either runs on the thread pool via Begin or is completed through
	/// Excute. Its flags are stored as ints so they can be written with Interlocked.Exchange from
	/// either thread.
	/// </summary>
	public class AsyncTask
    {
        private int _id = 0;
        private WaitCallback _callBack;
        private object _state;

        private int _isRunning = 0;
        private int _isFinished = 0;
        /// <summary>
        /// Created unsignalled; CallBack sets it when the pool run completes, and Excute waits on
        /// it while the task is running.
        /// </summary>
        private ManualResetEvent _finishEvent = new ManualResetEvent(false);

        public AsyncTask(int id, WaitCallback callBack, object state)
        {
            _id = id;
            _callBack = callBack;
            _state = state;
        }

        public int Id
        {
            get { return _id; }
        }

        public bool IsRunning
        {
            get { return _isRunning == 1; }
            private set { Interlocked.Exchange(ref _isRunning, value ? 1 : 0); }
        }

        public bool IsFinished
        {
            get { return _isFinished == 1; }
            private set { Interlocked.Exchange(ref _isFinished, value ? 1 : 0); }
        }

        /// <summary>
        /// A second call while running or after finishing only logs in debug builds and returns, so
        /// this path starts the callback at most once.
        /// </summary>
        public void Begin()
        {
            if (IsRunning || IsFinished)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Async task is all ready running or finished!");
                }
                return;
            }

            IsRunning = true;
            ThreadPool.QueueUserWorkItem(CallBack);
        }

        /// <summary>
        /// Blocks the caller until the task is done. It returns at once if the task is finished and
        /// waits for the pool thread if it is running. Otherwise it runs the callback on the
        /// calling thread and marks it finished, so AsyncTaskTick later drops it without starting
        /// it.
        /// </summary>
        public void Excute()
        {
            if (IsFinished)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Async task is all ready finished!");
                }
                return;
            }

            if (IsRunning)
            {
                _finishEvent.WaitOne();
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Finish wait async task {0}!", _id));
                }
            }
            else if (!IsFinished)
            {
                _callBack(_state);
                IsFinished = true;
            }
        }

        /// <summary>
        /// Thread-pool entry; the passed state is ignored in favour of the stored _state.
        /// IsFinished is set before IsRunning is cleared so Excute never sees both false after the
        /// run and runs the callback again.
        /// </summary>
        private void CallBack(object state)
        {
            _callBack(_state);
            IsFinished = true;
            IsRunning = false;
            _finishEvent.Set();
        }
    }

    /// <summary>
    /// 异步任务执行一次
    /// </summary>
    private void AsyncTaskTick()
    {
        // With the queue empty, the timer is cancelled and dropped so that AddAsyncTask creates a
        // fresh one next time.
        if (_asyncTaskList.Count == 0)
        {
            _asyncTaskTimer.Cancel();
            _asyncTaskTimer = null;
            return;
        }

        // Example: with tasks 1 and 2 queued, the first tick begins 1. Once 1 finishes, the next
        // tick removes it and begins 2. After 2 is removed, the following tick finds the list
        // empty and stops the timer.
        AsyncTask task = _asyncTaskList[0];
        if (task.IsFinished)
        {
            _asyncTaskList.RemoveAt(0);
            if (_asyncTaskList.Count > 0)
            {
                _asyncTaskList[0].Begin();
            }
        }
        else
        {
            // Starts the head when nothing has begun it yet, as for the first task after the timer
            // is created.
            if (!task.IsRunning)
            {
                task.Begin();
            }
        }
    }

    public int AddAsyncTask(WaitCallback callBack, object state)
    {
        if (_asyncTaskTimer == null)
        {
            // The timer is created only when none exists and drives AsyncTaskTick with
            // TimeType.Unscaled until the queue empties.
            _asyncTaskTimer = Singleton<TimerEventMgr>.Instance.Add(0, AsyncTaskTick, 0, 0.05f, TimeType.Unscaled);
        }

        // The pre-increment makes the first id 1.
        ++_asyncTaskId;
        _asyncTaskList.Add(new AsyncTask(_asyncTaskId, callBack, state));

        return _asyncTaskId;
    }

    /// <summary>
    /// Finds the task by id and blocks in Excute until it is done. A task that AsyncTaskTick has
    /// already removed after finishing is no longer found, so waiting on it only logs an invalid-id
    /// warning.
    /// </summary>
    public void WaitForAsyncTask(int taskId)
    {
        bool isHaveTask = false;
        for (int i = 0, iMax = _asyncTaskList.Count; i < iMax; ++i)
        {
            AsyncTask task = _asyncTaskList[i];
            if (task.Id == taskId)
            {
                task.Excute();
                isHaveTask = true;
                break;
            }
        }
        if (!isHaveTask)
        {
            Debug.LogWarning(string.Format("Invalid taskId {0}!", taskId));
        }
    }
    #endregion 

    /// <summary>
    /// 登录状态发生变化
    /// </summary>
    /// <param name="state"></param>
    private void OnLoginStateChanged(LoginState state)
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // Both modes handle LoginSuccess and Logout the same way. They differ on
        // LoginSuccessNoPlayer, which only async mode acts on, and on GameStart, which load-all
        // mode handles immediately while async mode defers it to GameStartAsync.
        if (isLoadAllOnInit)
        {
            switch (state)
            {
                case LoginState.LoginSuccessNoPlayer:
                    break;
                case LoginState.LoginSuccess:
                    // Unless this is a rapid login, the previous session is torn down with
                    // OnGameLogout before OnGameLogin receives whether this is a full login and
                    // whether it is a reconnect.
                    if (!loginMgr.IsRapidLogin)
                    {
                        gameMgr.OnGameLogout(loginMgr.IsReconnectLogin);
                    }
                    gameMgr.OnGameLogin(!loginMgr.IsRapidLogin, loginMgr.IsReconnectLogin);
                    break;
                case LoginState.GameStart:
                    gameMgr.OnGameStart(!loginMgr.IsRapidLogin);
                    if (loginMgr.IsAutoStartGame)
                    {
                        StartFirstLevel();
                    }
                    break;
                case LoginState.Logout:
                    Logout();
                    break;
            }
        }
        else
        {
            switch (state)
            {
                case LoginState.LoginSuccessNoPlayer:
                    CreatePlayerPreloadAsync();
                    break;
                case LoginState.LoginSuccess:
                    if (!loginMgr.IsRapidLogin)
                    {
                        gameMgr.OnGameLogout(loginMgr.IsReconnectLogin);
                    }
                    gameMgr.OnGameLogin(!loginMgr.IsRapidLogin, loginMgr.IsReconnectLogin);
                    break;
                case LoginState.GameStart:
                    StartCoroutine(GameStartAsync());
                    break;
                case LoginState.Logout:
                    Logout();
                    break;
            }
        }
    }

    private void OnGameLoaded()
    {
        _isGameLoaded = true;
        if (GameLoadedEvent != null)
        {
            GameLoadedEvent();
        }
    }

    private void OnGameInit()
    {
        _isGameInit = true;
        if (GameInitEvent != null)
        {
            GameInitEvent();
        }
    }

    private IEnumerator GameInitAsync()
    {
        // In release builds the AssetBundle manager is initialised, with a path creator chosen by
        // AppConst.IsSeparate, before any asset is requested.
        if (AppConst.IsReleaseVer)
        {
            // 资源加载管理器初始化
            IPathCreater pathCreater = null;

            if (pathCreater == null)
            {
                if (AppConst.IsSeparate)
                {
                    pathCreater = new SeparatePathCreater();
                }
                else
                {
                    pathCreater = new NormalPathCreater(GameUpdate.FileUtil.PersistentDataPath, GameUpdate.FileUtil.StreamingAsssetPath);
                }
            }

            Singleton<AssetBundleManager1>.Instance.Init(pathCreater, "dependency");
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.PreloadConfigAsset();
        ResourcesManager resourceMgr = Singleton<ResourcesManager>.Instance;
        // The counter is set before the loads start, so callbacks that complete early still count
        // down from the full total; with an empty list the wait below is skipped.
        int len = _asyncLoadCount = firstLoadPrefabList.Count;
        for (int i = 0; i < len; ++i)
        {
            if (i >= 0)
            {
                resourceMgr.LoadAssetAsyn<GameObject>(firstLoadPrefabList[i], delegate (string assetName, GameObject asset, object param)
                {
                    _asyncLoadCount--;
                    Debug.LogWarning("CreateInstance: " + assetName);
                    ResourcesManager.CreateInstance(asset);
                });
            }
            else
            {
                resourceMgr.LoadAssetAsyn<Transform>(firstLoadPrefabList[i], delegate (string assetName, Transform asset, object param)
                {
                    _asyncLoadCount--;
                    ResourcesManager.CreateInstance(asset);
                });
            }
        }

        while (_asyncLoadCount > 0)
        {
            yield return null;
        }

        // Attached only after the first prefabs exist, so login states are not handled before
        // then.
        Singleton<LoginManager>.Instance.OnLoginStateChangedEvent += OnLoginStateChanged;

        float loadStartTime = Time.realtimeSinceStartup;
        OnGameLoaded();

        // The coroutine waits for the full config load before the first level starts loading.
        yield return StartCoroutine(configMgr.LoadConfigAssetAsyn());

        loadStartTime = Time.realtimeSinceStartup;
        if (firstLevel != string.Empty)
        {
            if (Global.LOG)
            {
                Debug.Log(string.Format("Start load first level, cur time: {0}", Time.realtimeSinceStartup));
            }
            // Starts the level load without activating it; activation happens below once
            // LevelLoader reports loading finished.
            Singleton<LevelLoader>.Instance.LoadLevelAsync(firstLevel, false);
        }

        // If the scene has an InitScreenResolution, the first level is not activated until it
        // reports success.
        InitScreenResolution initScreenResolution = SceneSingleton<InitScreenResolution>.Instance;
        if (initScreenResolution != null)
        {
            while (!initScreenResolution.IsSuccess)
            {
                yield return null;
            }
        }

        LevelLoader levelLoader = Singleton<LevelLoader>.Instance;
        if (firstLevel != string.Empty)
        {
            while (!levelLoader.IsFinishAsyncLoading)
            {
                yield return null;
            }

            if (Global.LOG)
            {
                Debug.Log(string.Format("Active first level, cur time: {0}", Time.realtimeSinceStartup));
            }
            levelLoader.ActiveLevel();
        }

        // Fires only after the first level is active; GameStartAsync waits on the flag set here.
        OnGameInit();

        configMgr.LoadConversationConfigAsync();
        Singleton<TaskManager>.Instance.LoadTemplate();
        StartCoroutine(Singleton<PassiveSkillManager>.Instance.LoadTemplateAsync());
        StartCoroutine(Singleton<BuffManager>.Instance.LoadTemplateAsync());

        // This delay keeps the background preloads below from competing with the startup loads.
        yield return new WaitForSeconds(preloadOnGameInitWaitTime);

        // 如果直接登录不会出现这段逻辑
        if (Singleton<LoginManager>.Instance.State < LoginState.LoginSuccess)
        {
            // Reached only when login is still before LoginSuccess after the wait; these preloads
            // are fired without waiting for them to complete.
            for (int i = 0, iMax = gameStartAsyncPreloadConfigList.Count; i < iMax; ++i)
            {
                Singleton<ResourcesManager>.Instance.PreLoadAssetAsyn<GameObject>(gameStartAsyncPreloadConfigList[i]);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// 实际游戏开始前资源预加载
    /// </summary>
    private IEnumerator GameStartAsync()
    {
        if (Global.DATA_LOG)
        {
            Debug.Log(string.Format("GameInitializer GameStartAsync:{0}", _gameStartPreloaded));
        }
        // Both preload lists are loaded and instantiated only on the first game start; later
        // starts only wait for initialization.
        if (!_gameStartPreloaded)
        {
            ResourcesManager resourceMgr = Singleton<ResourcesManager>.Instance;

            int len = gameStartPreloadConfigList.Count;
            _asyncGameStarLoadCount = len;
            for (int i = 0; i < len; ++i)
            {
                resourceMgr.LoadAssetAsyn<GameObject>(gameStartPreloadConfigList[i], delegate (string assetName, GameObject asset, object param)
                {
                    ResourcesManager.CreateInstance(asset);
                    _asyncGameStarLoadCount--;
                });
            }

            len = gameStartPreloadPrefabList.Count;
            // Example: 3 configs and 2 prefabs give a count of 3 and then 5, and the wait below
            // ends when all five callbacks have run.
            _asyncGameStarLoadCount += len;
            for (int i = 0; i < len; ++i)
            {
                resourceMgr.LoadAssetAsyn<GameObject>(gameStartPreloadPrefabList[i], delegate (string assetName, GameObject asset, object param)
                {
                    ResourcesManager.CreateInstance(asset);
                    _asyncGameStarLoadCount--;
                });
            }
        }
        else
        {
            _asyncLoadCount = 0;
        }

        // GameStart can arrive before GameInitAsync has finished, so the game starts only after
        // initialization and every preload are done.
        while (!_isGameInit || _asyncGameStarLoadCount > 0)
        {
            yield return null;
        }

        _gameStartPreloaded = true;
        // 游戏开始
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.OnGameStart(!loginMgr.IsRapidLogin);
        if (loginMgr.IsAutoStartGame)
        {
            StartFirstLevel();
        }
    }

    /// <summary>
    /// 创建角色前预加载
    /// </summary>
    private void CreatePlayerPreloadAsync()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.LoadRandomNameConfigAsync();
    }

    /// <summary>
    /// If the first level has never been completed, prepares and starts the first level of the
    /// first configured scene at Normal difficulty, warning in debug builds on failure. Otherwise
    /// it starts the main level.
    /// </summary>
    private void StartFirstLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MissionMgr missionMgr = gameMgr.Mission;
        if (!missionMgr.IsCompleteFirstLevel())
        {
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            int layer = configMgr.Scene.GetFirstScene().GetFirstLevel().Id;
            missionMgr.PrepareLevel(layer, LevelDifficulty.Normal);

            StartLevelResult result = missionMgr.StartLevel();
            if (result != StartLevelResult.Success && Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Start level {0} failed {1}!", layer, result));
            }
        }
        else
        {
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            levelMgr.StartLevel(levelMgr.MainLevel, false);
        }
    }

    /// <summary>
    /// Logs out without the reconnect flag, then switches to loginLevel.
    /// </summary>
    private void Logout()
    {
        Singleton<GameManager>.Instance.OnGameLogout(false);
        Singleton<LevelManager>.Instance.StartLevel(loginLevel, false);
    }
}

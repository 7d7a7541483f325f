/*
 * Wraps Unity scene loading in a singleton, offering three paths: an immediate load, an async load
 * whose activation is held back, and a two-step path through an intermediate "Loading" scene.
 * LoadLevelAsyncPreview stores the target scene and mode, then loads the Loading scene
 * immediately; a LoadNewLevel component reads those values back and starts the real load. Async
 * loads are created with activation disabled and stay pending until ActiveLevel runs. Update calls
 * ActiveLevel automatically when auto-activation is on and progress reaches 0.9.
 * LevelStartLoadEvent and LevelLoadedEvent bracket each load, with flags to suppress either one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LevelLoader : Singleton<LevelLoader> {
    /// <summary>
    /// Loaded by name, so a scene with this name must be in the build settings.
    /// </summary>
    private const string LOADING_LEVEL = "Loading";

    string _newLevel = string.Empty;
    private bool _isAsyncLoad = false;
    private bool _isAutoActive = false;

    public event Callback LevelStartLoadEvent;
	public event Callback LevelLoadedEvent;

	// Private access

	private AsyncOperation _asyncOperation = null;

    public string NewLevel {
        get { return _newLevel; }
    }

    public bool IsAsyncLoad {
        get { return _isAsyncLoad; }
    }

    public bool IsAutoActive {
        get { return _isAutoActive; }
    }

    /// <summary>
    /// Polls every frame but does work only while an async operation is pending.
    /// </summary>
    private void Update() {
        if (!IsAsyncLoadingLevel) {
            return;
        }
        if (_isAutoActive && IsFinishAsyncLoading) {
            ActiveLevel();
        }
    }

	public void ReloadLevel()
	{
        // Reloads LevelManager's CurLevel with both events sent.
        LoadLevel( Singleton<LevelManager>.Instance.CurLevel, true, true );
	}

	public void LoadLevel(string level, bool sendStartLoadEvent = true, bool sendLoadedEvent = true) {
		// Application.isLoadingLevel is static engine state, so this guard also covers loads
		// started outside this class.
		if (IsLoadingLevel)
		{
			Debug.LogError("Call attempted to LoadLevel while a level is already in the process of loading; ignoring the load request...");
			return;
		}

		if (sendStartLoadEvent && LevelStartLoadEvent != null)
			LevelStartLoadEvent();

        if (Global.DATA_LOG)
            Debug.LogFormat("-------------LoadScene:{0}-------------{1}", level, Time.realtimeSinceStartup);
		
		// A scene loaded this way is not in place until the next frame, which is why the loaded
		// event is deferred through a coroutine.
		SceneManager.LoadScene(level); 

		if (sendLoadedEvent && LevelLoadedEvent != null)
			StartCoroutine(SendLevelLoadedEventNextFrame());
	}

	private IEnumerator SendLevelLoadedEventNextFrame()
	{
		// Resumes one frame later. Subscribers are checked again because they may have
		// unsubscribed in the meantime.
		yield return null;

		if(LevelLoadedEvent != null)
			LevelLoadedEvent();
	}

    public void LoadLevelAsyncPreview(string level, bool autoActive = true) {
        _newLevel = level;
        _isAsyncLoad = true;
        _isAutoActive = autoActive;

        // The start event is raised here for the real target. The later calls pass false, so it is
        // not raised a second time for the Loading scene or by LoadNewLevel.
        if (LevelStartLoadEvent != null)
            LevelStartLoadEvent();

        // Neither event is raised for the intermediate scene itself.
        LoadLevel(LOADING_LEVEL, false, false);
    }

    public void LoadLevelAsync(string level, bool autoActive = true, bool sendStartLoadEvent = true)
	{
		if (IsLoadingLevel)
		{
			Debug.LogError("Call attempted to LoadLevel while a level is already in the process of loading; ignoring the load request...");
			return;
		}

		if (sendStartLoadEvent && LevelStartLoadEvent != null)
			LevelStartLoadEvent();

        if (Global.DATA_LOG)
            Debug.LogFormat("Before SceneManager.LoadSceneAsync:{0}  time:{1}", level, Time.realtimeSinceStartup);        
        // Stored so Update knows whether to activate the scene on its own once loading reaches
        // 0.9.
        _isAutoActive = autoActive;

        if (Global.DATA_LOG)
            Debug.LogFormat("SceneManager.LoadSceneAsync:{0}  time:{1}", level, Time.realtimeSinceStartup);

        _asyncOperation = SceneManager.LoadSceneAsync(level);
        if (_asyncOperation == null) {
            Debug.LogError(string.Format("Failed to load level {0}!", level));
        } else {
            // With activation disabled, Unity holds progress at 0.9 until allowSceneActivation is
            // set to true. IsFinishAsyncLoading tests against that value.
            _asyncOperation.allowSceneActivation = false;
        }
	}

	public void ActiveLevel()
	{
        // Logs and returns when there is no pending operation, or when that operation already has
        // activation allowed.
        if ((_asyncOperation == null) || _asyncOperation.allowSceneActivation)
		{
			Debug.LogWarning("LevelManager::ActiveLoadedLevel was called, but there is no inactive scene to activate!");
			return;
		}

		_asyncOperation.allowSceneActivation = true;
		// Clearing the operation makes IsAsyncLoadingLevel false, so Update stops polling.
		// LevelLoadedEvent fires right after activation is permitted.
		_asyncOperation = null;

		if(LevelLoadedEvent != null)
			LevelLoadedEvent();
    }

    /// <summary>
    /// 当前場景管理器是否在加载场景.
    /// </summary>
    /// <value>
    /// true if this instance is loading level; otherwise, false.
    /// </value>
    public static bool IsLoadingLevel { get { return Application.isLoadingLevel; } }

    /// <summary>
    /// 场景管理器是否在加载异步场景.
    /// </summary>
    /// <value>
    /// true if this instance is async loading; otherwise, false.
    /// </value>
    public bool IsAsyncLoadingLevel { get { return _asyncOperation != null; } }

    /// <summary>
    /// 获取异步加载进度.
    /// </summary>
    /// <value>
    /// The loading progress.
    /// </value>
    public float LoadingProgress {
		get {
            if (_asyncOperation == null) {
				return 0;
			}
            return _asyncOperation.progress;
		}
	}

    /// <summary>
    /// 是否完成异步加载
    /// </summary>
    /// <value>
    /// true if this instance is finish async loading; otherwise, false.
    /// </value>
    public bool IsFinishAsyncLoading {
        get {
            if (_asyncOperation == null) {
                return false;
            }
            // 0.9 is where an operation with activation held back stops, so this becomes true
            // before the scene is actually activated.
            return _asyncOperation.progress >= 0.9f;
        }
    }
}

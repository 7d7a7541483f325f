/*
 * Succeeds when the main scene manager reports a target scene type, either on being in it or on
 * leaving it depending on IsLeave. For battle scenes with a positive battle scene id, it succeeds
 * when that battle scene is current. Scene handlers are attached only after a main level starts,
 * and whenever a level starts loading they are dropped and the result is cleared; _isRegistEvent
 * records whether they are attached.
 */
using UnityEngine;

public class SceneTypeCondition : TaskCondition
{
    #region Member

    private SceneType _sceneType;
    private bool _isRegistEvent;
    private bool _isLeave;
	private int _battleScene;

    #endregion

    #region Interface

    public SceneType SceneType
    {
        get { return _sceneType; }
        set { _sceneType = value; }
    }
    
	public int BattleScene
	{
		get { return _battleScene; }
		set { _battleScene = value; }
	}

	#endregion
	
    #region Init

    public SceneTypeCondition() { }

    public SceneTypeCondition(SceneType sceneType, bool isLeave, bool isAlwaysCheck = false, int battleScene = 0)
    {
        _sceneType = sceneType;
        _isLeave = isLeave;
        IsAlwaysCheck = isAlwaysCheck;
		_battleScene = battleScene;
    }

    public bool IsLeave
    {
        get { return _isLeave; }
        set { _isLeave = value; }
    }

    protected override void OnEnable()
    {
        LevelManager levelMgr = LevelManager.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelStartLoading;
        levelMgr.LevelStartEvent += OnLevelStart;
        // If a level is already running when enabled, the start logic runs at once instead of
        // waiting for a start event.
        if (levelMgr.IsStart)
        {
            OnLevelStart();
        }
    }

    protected override void OnDisable()
    {
        LevelManager levelMgr = LevelManager.Instance;
        levelMgr.LevelStartLoadingEvent -= OnLevelStartLoading;
        levelMgr.LevelStartEvent -= OnLevelStart;

        UnregistSceneEvent();
    }

    #endregion

    #region Logic

    private void OnLevelStartLoading(string levelName)
    {
        IsSuccess = false;
        UnregistSceneEvent();
    }

    /// <summary>
    /// Mirrors OnLevelStart: the battle-scene handler is removed only when the target type is
    /// BattleScene, matching how it was added.
    /// </summary>
    private void UnregistSceneEvent()
    {
        if (_isRegistEvent)
        {
            MainSceneManager sceneMgr = MainSceneManager.Instance;
            sceneMgr.OnSceneChangedEvent -= OnSceneChanged;
            if (SceneType == SceneType.BattleScene)
            {
                sceneMgr.OnBattleSceneChangedEvent -= OnBattleSceneChanged;
            }
            _isRegistEvent = false;
        }
    }

    private void OnLevelStart()
    {
        bool isMainLevel = LevelManager.Instance.IsMainLevel;
        if (!isMainLevel)
        {
            // Non-main levels attach no scene handlers and leave the result unchanged.
            return;
        }

        MainSceneManager sceneMgr = MainSceneManager.Instance;
        sceneMgr.OnSceneChangedEvent += OnSceneChanged;
        if (SceneType == SceneType.BattleScene)
        {
			sceneMgr.OnBattleSceneChangedEvent += OnBattleSceneChanged;
        }
        _isRegistEvent = true;

        // Evaluates the current state right away, passing the transition flag as the leaving
        // argument, then runs the battle id check if a battle scene is current.
        OnSceneChanged(sceneMgr.IsInTransition);

		if (sceneMgr.CurSceneType == SceneType.BattleScene)
		{
			OnBattleSceneChanged();
		}
    }
    
	private void OnBattleSceneChanged()
	{
		// Handles only a BattleScene target with a positive id. All other setups are decided by
		// OnSceneChanged, which returns early in exactly this case.
		if (_sceneType != SceneType.BattleScene || _battleScene <= 0)
		{
			return;
		}

		MainSceneManager sceneMgr = MainSceneManager.Instance;
		int battleSceneId = sceneMgr.CurBattleSceneId;
		if (BattleScene == battleSceneId)
		{
			IsSuccess = true;
		}
		else if (IsAlwaysCheck && BattleScene != battleSceneId)
		{
			IsSuccess = false;
		}
	}
	
    private void OnSceneChanged(bool isLeave)
    {
		// Example: a BattleScene target with _isLeave false and _battleScene 0. If the current
		// type is BattleScene and isLeave is false, success is set; a later call with isLeave true
		// clears it only with IsAlwaysCheck.
		if (_sceneType == SceneType.BattleScene && _battleScene > 0)
		{
			return;
		}

        bool sameScene = SceneSingleton<MainSceneManager>.Instance.CurSceneType == _sceneType;
        if (_isLeave)
        {
            if (!IsSuccess && sameScene && isLeave)
            {
                IsSuccess = true;
            }
            else if (IsSuccess)
            {
                if (!sameScene || !isLeave)
                {
                    if (IsAlwaysCheck)
                    {
                        IsSuccess = false;
                    }
                }
            }
        }
        else
        {
            if (!IsSuccess && sameScene && !isLeave)
            {
                IsSuccess = true;
            }
            else if (IsSuccess)
            {
                if (!sameScene || isLeave)
                {
                    if (IsAlwaysCheck)
                    {
                        IsSuccess = false;
                    }
                }
            }
        }
    }
    #endregion
}

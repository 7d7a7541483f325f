/*
 * Succeeds when a named level is either the current level or the level context's preload prefab,
 * checked once on enable and again on every level-loaded event.
 */
using UnityEngine;

/// <summary>
/// 在关卡开始时检查指定关卡是否已经被加载
/// </summary>
public class LevelLoadCondition : TaskCondition
{
    #region Member

    private string _levelName;

    #endregion

    #region Interface

    public string LevelName
    {
        get { return _levelName; }
        set { _levelName = value; }
    }

    #endregion

    #region Init

    public LevelLoadCondition() { }

    public LevelLoadCondition(string levelName, bool isAlwaysCheck = false)
    {
        _levelName = levelName;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        LevelManager levelMgr = LevelManager.Instance;
        // Subscribes even when the initial check succeeds, so later loads can still reset the
        // result when IsAlwaysCheck is set.
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        if (levelMgr.CurLevel == _levelName || levelMgr.LevelContext.preloadPrefab == _levelName)
        {
            IsSuccess = true;
        }
    }

    #endregion

    #region Logic

    private void OnLevelLoaded()
    {
        // With IsAlwaysCheck the result is cleared first, so it reflects only the most recent
        // load; otherwise a success stays set.
        if (IsAlwaysCheck)
        {
            IsSuccess = false;
        }

        LevelManager levelMgr = LevelManager.Instance;
        if (levelMgr.CurLevel == _levelName || levelMgr.LevelContext.preloadPrefab == _levelName)
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        LevelManager.Instance.LevelLoadedEvent -= OnLevelLoaded;
    }

    #endregion
}

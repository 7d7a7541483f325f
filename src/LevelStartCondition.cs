/*
 * Succeeds when the level manager's current level name equals the configured name, checked on
 * enable and on each level-start event.
 */
using UnityEngine;

public class LevelStartCondition : TaskCondition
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

    public LevelStartCondition() { }

    public LevelStartCondition(string levelName, bool isAlwaysCheck = false)
    {
        _levelName = levelName;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        // Subscribes before the initial check and regardless of its outcome, so OnLevelStart keeps
        // re-evaluating for the whole enabled period.
        LevelManager.Instance.LevelStartEvent += OnLevelStart;
        string curLevel = LevelManager.Instance.CurLevel;
        if (curLevel == _levelName)
        {
            IsSuccess = true;
        }
    }

	#endregion
	
    private void OnLevelStart()
    {
        // With IsAlwaysCheck the result is recomputed from scratch on each start, so starting a
        // different level clears it. Otherwise a success is kept and only a false result can
        // change.
        if (IsAlwaysCheck)
        {
            IsSuccess = false;
            string curLevel = LevelManager.Instance.CurLevel;
            if (curLevel == _levelName)
            {
                IsSuccess = true;
            }
        }
        else
        {
            string curLevel = LevelManager.Instance.CurLevel;
            if (IsSuccess == false && curLevel == _levelName)
            {
                IsSuccess = true;
            }
        }
    }

    protected override void OnDisable()
    {
        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.LevelStartEvent -= OnLevelStart;
        }
    }
}

/*
 * Succeeds when a level load begins for the configured name, either as the loading level or as the
 * level context's preload prefab. It reacts only to loads that start while it is enabled, since
 * OnEnable makes no initial check.
 */
using UnityEngine;

public class LevelStartLoadingCondition : TaskCondition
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

    public LevelStartLoadingCondition() { }

    public LevelStartLoadingCondition(string levelName, bool isAlwaysCheck = false)
    {
        _levelName = levelName;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        LevelManager.Instance.LevelStartLoadingEvent += OnLevelStartLoading;
    }

	#endregion
	
	private void OnLevelStartLoading(string levelName)
    {
        // With IsAlwaysCheck each new load clears the result first, so it reflects only the latest
        // load.
        if (IsAlwaysCheck)
        {
            IsSuccess = false;
        }

        if (levelName == _levelName || LevelManager.Instance.LevelContext.preloadPrefab == _levelName)
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        LevelManager lm = LevelManager.Instance;
        // Unsubscription is skipped when no LevelManager instance exists.
        if (lm != null)
        {
            lm.LevelStartLoadingEvent -= OnLevelStartLoading;
        }
    }
}

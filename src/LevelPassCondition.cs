/*
 * Succeeds once the mission's recorded progress for a difficulty reaches a given level id. It
 * checks on enable, and after every level-finished event until the level is passed.
 */
using UnityEngine;

/// <summary>
/// 检查mission进度中是否已经通过指定关卡
/// </summary>
public class LevelPassCondition : TaskCondition
{
    #region Member

    private int _levelId;
    private LevelDifficulty _levelType;
    private bool _isRegistEvent;

    #endregion

    #region Interface

    public int LevelId
    {
        get { return _levelId; }
        set { _levelId = value; }
    }

    public LevelDifficulty LevelType
    {
        get { return _levelType; }
        set { _levelType = value; }
    }

    #endregion

    #region Init

    public LevelPassCondition() { }

    public LevelPassCondition(int levelId, LevelDifficulty levelType, bool isAlwaysCheck = false)
    {
        _levelId = levelId;
        _levelType = levelType;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        CheckLevelPass();
        // Already passed: no subscription is made and _isRegistEvent stays false, so OnDisable has
        // nothing to detach.
        if (IsSuccess)
        {
            return;
        }

        GameManager.Instance.Mission.OnLevelFinishedEvent += OnLevelFinished;
        _isRegistEvent = true;
    }

    #endregion

    #region Logic

    private void OnLevelFinished(bool isSuccess)
    {
        // The finish result is ignored and only the stored progress decides, so a failed run still
        // triggers a re-check.
        CheckLevelPass();
    }

    private void CheckLevelPass()
    {
        MissionMgr mission = GameManager.Instance.Mission;
        // Example: GetLastLevel returning 5 for the difficulty with _levelId 3 gives 5 >= 3, a
        // pass; returning 2 does not. A pass is never reset in this class.
        bool isLevelPass = mission.GetLastLevel(_levelType) >= _levelId;
        if (isLevelPass)
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        if (_isRegistEvent)
        {
            GameManager.Instance.Mission.OnLevelFinishedEvent -= OnLevelFinished;
            _isRegistEvent = false;
        }
    }

    #endregion
}

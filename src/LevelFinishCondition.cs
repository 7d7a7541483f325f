/*
 * Completes a task condition when a level ends with the expected outcome, matched against a
 * configured level id and difficulty. OnEnable first replays an already finished level's stored
 * result through CheckLevelFinish, then subscribes to the mission's level-finished event only if
 * that did not already succeed. OnDisable removes the handler only when it was added.
 */
using UnityEngine;

public class LevelFinishCondition : TaskCondition
{
    #region Member

    private int _levelId;
    private LevelDifficulty _levelType;
    private bool _isLevelSuccess;
    /// <summary>
    /// True only while OnLevelFinished is attached to the mission event, so OnDisable never
    /// detaches a handler that was not added.
    /// </summary>
    private bool _isRegistEvent;

    #endregion

    #region Interface

    public bool IsLevelSuccess
    {
        get { return _isLevelSuccess; }
        set { _isLevelSuccess = value; }
    }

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

    public LevelFinishCondition() { }

    public LevelFinishCondition(int levelId, LevelDifficulty levelType, bool isLevelSuccess, bool isAlwaysCheck = false)
    {
        _levelId = levelId;
        _levelType = levelType;
        _isLevelSuccess = isLevelSuccess;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        MissionMgr mission = GameManager.Instance.Mission;

        // 一般情况下，这里之前要么关卡还未结束，要么任务已完成，他们之前没有交集，所以以下两个if是独立的。
        // 但是倘若L1关结束后，下一个任务依赖于任务是否完成，这里就处于临界情况下了，故做以下处理：
        // 如果关卡已经结束了，这检查关卡是否是在此之前完成
        if (mission.IsLevelFinished)
        {
            CheckLevelFinish(mission.IsLevelSuccess);
        }

        if (!IsSuccess)
        {
            mission.OnLevelFinishedEvent += OnLevelFinished;
            _isRegistEvent = true;
        }
    }

    #endregion

    #region Logic

    private void OnLevelFinished(bool isSuccess)
    {
        CheckLevelFinish(isSuccess);
    }

    private void CheckLevelFinish(bool isSuccess)
    {
        // The outcome must equal the expected one, so with _isLevelSuccess false a failed run
        // counts and a successful one is ignored.
        if (_isLevelSuccess != isSuccess)
        {
            return;
        }

        MissionMgr mission = GameManager.Instance.Mission;
        // Example: _levelId 3 expecting success; a successful finish while the mission's current
        // level is 3 at the same difficulty sets IsSuccess, while current level 4 leaves it
        // untouched. IsSuccess is never reset in this class.
        bool sameLevel = _levelId == mission.CurLevel && _levelType == mission.Difficulty;
        if (sameLevel)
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

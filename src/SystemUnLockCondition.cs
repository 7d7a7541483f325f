/*
 * Succeeds once the system unlock manager reports a given system type as unlocked. It is checked
 * on enable, then on unlock-state change events until met.
 */
using UnityEngine;

/// <summary>
/// Unlock condition for a specific system
/// </summary>
public class SystemUnLockCondition : TaskCondition
{
    #region Member

    private bool _isRegisterEvent;
    private SystemType _systemUnLockType;

    #endregion

    #region Interface

    public SystemType UnLockType
    {
        get { return _systemUnLockType; }
        set { _systemUnLockType = value; }
    }

	#endregion
	
    #region Init

    public SystemUnLockCondition() { }

    public SystemUnLockCondition(SystemType type, bool isAlwaysCheck)
    {
        _systemUnLockType = type;
        IsAlwaysCheck = isAlwaysCheck;
    }

    protected override void OnEnable()
    {
        SystemUnlockMgr mgr = GameManager.Instance.SystemUnLockMgr;
        if (mgr.IsSystemUnlock(_systemUnLockType, 0))
        {
            IsSuccess = true;
            // Already unlocked: returns before subscribing, so _isRegisterEvent stays false and
            // OnDisable detaches nothing.
            return;
        }

        _isRegisterEvent = true;
        mgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
    }

    #endregion

    #region Logic

    private void OnSystemUnlockStateChanged(SystemType systemType, bool isUnlock, int offset)
    {
        // Ignores other systems and lock events, and the offset is unused. The state is then
        // re-queried from the manager rather than taken from the event's flag. Success is never
        // cleared in this class, even with IsAlwaysCheck.
        if (systemType != _systemUnLockType || !isUnlock)
        {
            return;
        }

        SystemUnlockMgr mgr = GameManager.Instance.SystemUnLockMgr;
        if (mgr.IsSystemUnlock(_systemUnLockType, 0))
        {
            IsSuccess = true;
        }
    }

    protected override void OnDisable()
    {
        if (_isRegisterEvent)
        {
            _isRegisterEvent = false;
            GameManager.Instance.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }
    }
    #endregion
}

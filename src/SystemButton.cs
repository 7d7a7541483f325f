/*
 * Shows or hides a main-scene button depending on whether its system is unlocked, and opens that
 * system's panel when clicked. Awake subscribes to the unlock manager's change event, caches the
 * system's info from the main scene UI manager, and sets the active state from the current unlock
 * check. OnDestroy removes the subscription. Camp buttons pass their camp entrance as the unlock
 * offset, so several buttons can share the Camp type.
 */
using UnityEngine;

public class SystemButton : MonoBehaviour
{
    public SystemType systemType;

    public CampEntranceType campEntranceType;

    /// <summary>
    /// Stays null for Recharge buttons, which never read it in OnClick.
    /// </summary>
    private SystemItem _systemInfo;

    /// <summary>
    /// Raised after a matching unlock change has updated this button's active state.
    /// </summary>
    public event Callback OnSystemLockStateChangeEvent;

    void Awake()
    {
        var gameManager = GameManager.Instance;

        var unlockMgr = gameManager.SystemUnLockMgr;
        unlockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;

        var mainScene = MainSceneUIManager.Instance;
        if (mainScene != null)
        {
            if (systemType != SystemType.Recharge) // 充值知道自己是开启的
            {
                _systemInfo = mainScene.GetSystemInfo(systemType);
            }
        }

        var unlock = false;
        if (systemType == SystemType.Camp)
        {
            unlock = unlockMgr.IsSystemUnlock(systemType, (int)campEntranceType);
        }
        else
        {
            unlock = unlockMgr.IsSystemUnlock(systemType, 0);
        }
        // A hidden button keeps its subscription, so a later unlock event can show it again.
        gameObject.SetActive(unlock);
    }

    void OnDestroy()
    {
        var gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            var unlockMgr = gameManager.SystemUnLockMgr;
            // Unsubscribing stops the unlock manager from calling back into a destroyed button.
            unlockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }
    }

    /// <summary>
    /// Matches the offset Awake passes to IsSystemUnlock. For example, a Camp button whose entrance
    /// casts to 2 only reacts to events with offset 2.
    /// </summary>
    int GetOffset(SystemType type)
    {
        if (type == SystemType.Camp)
        {
            return (int)campEntranceType;
        }
        return 0;
    }

    private void OnSystemUnlockStateChanged(SystemType type, bool isUnlock, int offset)
    {
        if (systemType != type)
            return;

        // Ignores events meant for other camp entrances that share the Camp type.
        if (GetOffset(type) != offset)
            return;

        gameObject.SetActive(isUnlock);

        if (OnSystemLockStateChangeEvent != null)
            OnSystemLockStateChangeEvent();
    }

    public void OnClick()
    {
        var mainScene = MainSceneUIManager.Instance;

        if (systemType == SystemType.Recharge)
        {
            AlertMgr.Instance.OpenRechargeSoul(0);
        }
        else if (systemType == SystemType.Camp)
        {
            var panelType = CampMgr.GetPanelType(campEntranceType);
            // The HongBao panel always opens with true, ignoring the cached isExclusive flag.
            if (panelType == PanelType.HongBaoPanel)
            {
                mainScene.OpenPanel(panelType, true, campEntranceType);
            }
            else
            {
                mainScene.OpenPanel(panelType, _systemInfo.isExclusive, campEntranceType);
            }
        }
        else
        {
            mainScene.OpenPanel(_systemInfo.panelType, _systemInfo.isExclusive, null);
        }
    }
}

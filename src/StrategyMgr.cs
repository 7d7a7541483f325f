/*
 * Unlocks the Strategy system once the player level reaches StrategyNeedLevel from global setting
 * 1, checking at an init start and on every Level change. After the unlock, _isOpen stops further
 * checks, and this class never locks the system again.
 */
using UnityEngine;

public class StrategyMgr : GameSystem
{
    private bool _isOpen;

    public StrategyMgr()
    {
    }

    public override void Init()
    {
        GameManager gamemgr = GameManager._instance;
        gamemgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        GameManager gameMgr = GameManager._instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Clearing the flag lets an init start report the unlock again; SystemUnlockMgr raises its
        // event only when its state actually changes.
        _isOpen = false;
        UpdateSystemOpen();
    }

    void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type != PlayerAttributeType.Level)
            return;

        UpdateSystemOpen();
    }

    void UpdateSystemOpen()
    {
        // 不能被隐藏，因此一旦开启就不会在关闭
        if (_isOpen)
        {
            return;
        }

        GlobalSetting globalSet = ConfigManager._instance.GlobalSetting.GetConfigById(1);

        GameManager gamemgr = GameManager._instance;
        int playerLevel = gamemgr.MainPlayer.PlayerInfo.PlayerLevel;
        if (globalSet.StrategyNeedLevel <= playerLevel)
        {
            _isOpen = true;
            gamemgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Strategy, true);
        }
    }
}

/*
 * Keeps the set of unlocked systems as integer keys and raises OnSystemUnlockStateChangedEvent
 * whenever a key is added or removed. Each key packs a SystemType and an offset as type * 1000 +
 * offset. Other managers call UpdateSystemUnlockState when their level checks pass, and OnLogout
 * removes every key and reports each one as locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SystemUnlockMgr : GameSystem
{
    /// <summary>
    /// Keys are unique, because UpdateSystemUnlockState adds a key only when it is absent.
    /// </summary>
    private List<int> _systemUnLockList = new List<int>();


    public event Callback<SystemType, bool, int> OnSystemUnlockStateChangedEvent;

    public override void Destroy()
    {
    }
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        // Challenge, Share and the special play menu are unlocked at every init start, with no level check.
        UpdateSystemUnlockState(SystemType.Challenge, true);
        UpdateSystemUnlockState(SystemType.Share, true);
        UpdateSystemUnlockState((SystemType)TargetSystemType.SpecialPlay, true);
    }

    public override void OnLogout()
    {
        // Walks backwards so that RemoveAt does not shift entries still to be visited. Each key is
        // decoded back into its type and offset for the event; for example, key 5003 gives type 5
        // and offset 3.
        for (int i = _systemUnLockList.Count - 1; i >= 0; --i)
        {
            int key = _systemUnLockList[i];
            _systemUnLockList.RemoveAt(i);
            SystemType system = (SystemType)(key / 1000);
            int offset = key % 1000;

            if (OnSystemUnlockStateChangedEvent != null)
                OnSystemUnlockStateChangedEvent(system, false, offset);
        }
    }
    public void UpdateSystemUnlockState(SystemType systemType, bool isUnlock, int offset = 0)
    {
        bool changed = false;
        // Example: type 5 with offset 3 gives 5003. The offset must stay in 0 to 999 to decode
        // back to the same type and offset.
        int lookup = (int)systemType * 1000 + offset;
        if (isUnlock)
        {
            if (!_systemUnLockList.Contains(lookup))
            {
                changed = true;
                _systemUnLockList.Add(lookup);
            }
        }
        else
        {
            if (_systemUnLockList.Contains(lookup))
            {
                changed = true;
                _systemUnLockList.Remove(lookup);
            }
        }
        //只有数据发生变化的时候才会发送事件
        if (changed && OnSystemUnlockStateChangedEvent != null)
        {
            OnSystemUnlockStateChangedEvent(systemType, isUnlock, offset);
        }
    }

    public bool IsSystemUnlock(SystemType systemType, int offset = 0)
    {
        // Uses the same packing as UpdateSystemUnlockState; the default offset 0 checks the system
        // itself.
        int key = (int)systemType * 1000 + offset;
        return _systemUnLockList.Contains(key);
    }

    public SystemType GetCurUnlockSystem()
    {
        // Returns the first system, in the order tested, whose required level equals the current
        // level exactly, but only if that system is also unlocked. Otherwise, including when no
        // requirement matches, it returns None.
        GameManager gameMgr = GameManager._instance;
        SystemType sysType = SystemType.None;
        int playerLevel = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;
        if (playerLevel == SoulTrialMgr.GetSoultrialSetting().NeedPlayerLevel)
        {
            sysType = SystemType.Soultrial;
        }
        else if (playerLevel == ArenaMgr.ArenaSetting.Level)
        {
            sysType = SystemType.Arena;
        }
        else if (playerLevel == ButterflyMgr.ButterflySetting.RequireLevel)
        {
            sysType = SystemType.Butterfly;
        }
        else if (playerLevel == DestinyMgr.GetDestinyFightSetting().NeedPlayerLevel)
        {
            sysType = SystemType.Destiny;
        }
        else if (playerLevel == DiscoveryMgr.GetDiscoverySetting().NeedPlayerLevel)
        {
            sysType = SystemType.Discovery;
        }
        else if (playerLevel == HotSpringMgr.GetSpringSetting().NeedPlayerLevel)
        {
            sysType = SystemType.HotSpring;
        }
        else if (playerLevel == CookMgr.CookingSetting.NeedPlayerLevel)
        {
            sysType = SystemType.Cook;
        }
        else if (playerLevel == MillionLuckMgr.GetMillionSetting().NeedLevel)
        {
            sysType = SystemType.Million;
        }
        else if (playerLevel == DailyMgr.GetDailySetting().NeedPlayerLevel)
        {
            sysType = SystemType.DailyTask;
        }
        else if (playerLevel == ConfigManager._instance.GangSetting.NeedPlayerLevel)
        {
            sysType = SystemType.Gang;
        }

        if (IsSystemUnlock(sysType))
        {
            return sysType;
        }

        return SystemType.None;
    }
}

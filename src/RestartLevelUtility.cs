/*
 * Restarts the current battle. Any running battle is ended first, then the battle type decides the
 * next step: for a mission it prepares and starts the given level at the current difficulty, and
 * for destiny it starts destiny again.
 */
using System;

using UnityEngine;

public class RestartLevelUtility
{
    public static void Restart(int level = 0)
    {
        BattleMgr BattleMgr = Singleton<GameManager>.Instance.Battle;

        // 结束战斗
        if (BattleMgr.IsInBattle)
        {
            BattleMgr.EndBattle(false);
        }

        // The type is read after EndBattle, and the level argument is used only for missions.
        BattleSystemType battleType = BattleMgr.CurBattleSystemType;

        if (battleType == BattleSystemType.Mission)
        {
            RestartLevel(level);
        }
        else if (battleType == BattleSystemType.Destiny)
        {
            RestartDestiny();
        }
    }

    private static void RestartDestiny()
    {
        Singleton<GameManager>.Instance.DestinyMgr.StartDestiny();
    }

    private static void RestartLevel(int level)
    {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;

        missionMgr.PrepareLevel(level, missionMgr.Difficulty);

        // 进入等级

        StartLevelResult result = missionMgr.StartLevel();
        // A failed start is logged when Global.DEBUG is set; nothing else here handles it.
        if (result != StartLevelResult.Ok)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning(String.Format("Start level ({0}) failed: {1}.", missionMgr.CurLevel,result));
            }
        }
    }
}

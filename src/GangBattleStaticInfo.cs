/*
 * Shows one gang's static card: flag, server name, gang name with level, score and leader. The two
 * SetGangBaseInfo overloads accept either opponent info, read through lower-case fields, or the
 * player's own gang info, read through properties, and both feed one UpdateGangInfo call. Awake
 * only logs missing bindings in debug builds.
 */
using UnityEngine;

public class GangBattleStaticInfo : MonoBehaviour
{
    public GangFlagInfo flag;
    public UILabel labelServerName;
    public UILabel labelGangName;
    public UILabel labelGangScore;
    public UILabel labelCaptain;

    void Awake()
    {
        if(flag == null ||
            labelGangName == null ||
            labelGangScore == null ||
            labelCaptain == null ||
            labelServerName == null)
        {
            if (Global.DEBUG)
                Debug.LogError("GangBattleStaticInfo component not bind!");
        }
    }

    public void SetGangBaseInfo(GangBattleMgr.OpponentGangBattleBaseInfo info)
    {
        // Field order must match UpdateGangInfo's parameters: flag, server, gang name, leader,
        // level, score.
        UpdateGangInfo(info.gangFlag, info.serverName, info.gangName, info.leaderName, info.gangLevel, info.score);
    }

    public void SetGangBaseInfo(GangBattleMgr.GangBattleBaseInfo info)
    {
        UpdateGangInfo(info.GangFlag, info.ServerName, info.GangName, info.LeaderName, info.GangLevel, info.score);
    }

    void UpdateGangInfo(int flagId, string serverName, string gangName, string leaderName, int gangLevel, int score)
    {
        // The flag widget is rebuilt from the flag id on every update.
        flag.Init(flagId);
        labelServerName.text = string.Format(LanUtil.GetLanStr(4890), serverName);
        // Gang name and level share one localized format string, 4544.
        labelGangName.text = string.Format(LanUtil.GetLanStr(4544), gangName, gangLevel);
        labelGangScore.text = string.Format(LanUtil.GetLanStr(4891), score);
        labelCaptain.text = string.Format(LanUtil.GetLanStr(4892), leaderName);
    }
}

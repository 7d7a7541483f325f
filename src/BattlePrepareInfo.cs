/*
 * Fills the pre-battle labels, either with butterfly counts for both sides or with the limit
 * arena's best win streak.
 */
using UnityEngine;

/// <summary>
/// 战斗前的显示玩家信息
/// </summary>
public class BattlePrepareInfo : MonoBehaviour {
    public UILabel selfInfo;   //自己信息
    public UILabel enemyInfo;  //敌方信息

    /// <summary>
    /// 更新蝴蝶信息
    /// </summary>
    public void UpdateButterflyInfo()
    {
        GameManager gameMgr = GameManager.Instance;
        selfInfo.text = string.Format(LanUtil.GetLanStr(2513), gameMgr.MainPlayer.PlayerInfo.ButterflyCount);
        enemyInfo.text = string.Format(LanUtil.GetLanStr(2513), gameMgr.ButterflyMgr.CurOpponentInfo.ButterflyCount);
    }

    public void UpdateLimitArenaInfo()
    {
        // Only the self label is written here; enemyInfo keeps its earlier text.
        selfInfo.text = string.Format(LanUtil.GetLanStr(6701), GameManager.Instance.LimitArenaMgr.CurMaxWinTimes);
    }
}

/*
 * Fills one row of the world-boss ranking with four labels, either from a WorldBossRank record or
 * from ready-made strings; Awake only logs a debug error if a label is unbound.
 */
using UnityEngine;

/// <summary>
/// 世界BOSS战后排行榜项元素
/// </summary>
public class WorldBossBattleRankItem : MonoBehaviour {

    public UILabel labelRank;
    public UILabel labelPlayerName;
    public UILabel labelBuff;
    public UILabel labelDamage;

    private void Awake () {
        if (labelRank == null || labelPlayerName == null || labelBuff == null || labelDamage == null) {
            if (Global.DEBUG) {
                Debug.LogError("WorldBossBattleRankItem component not bind!");
            }
        }
    }

    /// <summary>
    /// 请求的排行榜信息设置文本
    /// </summary>
    /// <param name="info"></param>
    public void SetData (WorldBossRank info) {
        // A rank of zero or below shows the fixed unranked text instead of a number; the buff gets
        // a "%" suffix, so BuffNum 15 shows "15%".
        if (info.Rank > 0) {
            this.SetData(info.Rank.ToString(), info.PlayerName, string.Format("{0}%",info.BuffNum), info.Damage.ToString());
        }else
            this.SetData("未上榜", info.PlayerName, string.Format("{0}%", info.BuffNum), info.Damage.ToString());
    }

    /// <summary>
    /// 自建排行榜直接将文本内容传进来
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="playerName"></param>
    /// <param name="buff"></param>
    /// <param name="damage"></param>
    public void SetData (string rank, string playerName, string buff, string damage) {
        // Both overloads end here, and every label is assigned directly.
        this.labelRank.text = rank;
        this.labelPlayerName.text = playerName;
        this.labelBuff.text = buff;
        this.labelDamage.text = damage;
    }

}

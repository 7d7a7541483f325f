/*
 * Fills one row of the gang-battle ranking from a GangBattleRankBean, either as a numbered rank
 * row or as the lucky-gang row. Both public entry points first call UpdateBaseInfo to set the
 * flag, score, leader, gang name and background color, then set the rank text, the reward labels
 * and the top tag. Text is built in the shared Global.defaultStringBuilder, which is cleared
 * before each use. The owning panel supplies the tag sprite names for top ranks.
 */
using UnityEngine;
using System.Text;

public class GangBattleRankItem : MonoBehaviour
{
    public GangFlagInfo gangFag;
    public UILabel rankNumLab;
    public UILabel gangNameLab;
    public UILabel gangScoreLab;
    public UILabel captainNameLab;
    public GameObject luckyObj;
    public UILabel gangContributionLab;

    //帮派积分
    public UILabel gangPointLab;

    public UISprite backgroundSpr;
    public UISprite topSpecialTagSpr;
    /// <summary>
    /// Owning panel. Its topSpecialTagSprString list holds one sprite name per top rank, so the
    /// list's length decides how many ranks get a tag.
    /// </summary>
    public GangBattleRankPanel gangBattleRankPanel;

    private void Awake()
    {
        // Only reports missing bindings, in debug builds. The early return has nothing after it to
        // skip, so the component stays active either way.
        if (gangFag == null ||
            rankNumLab == null ||
            gangNameLab == null ||
            gangScoreLab == null ||
            captainNameLab == null ||
            luckyObj == null ||
            gangContributionLab == null ||
            gangPointLab == null ||
            backgroundSpr == null ||
            topSpecialTagSpr == null ||
            gangBattleRankPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GangBattleRankItem bind error");
            }
            return;
        }
    }

    /// <summary>
    /// rank is 1-based. The same item object can be reused for the lucky row, so every flag that
    /// UpdateLuckRankInfo sets is set again here.
    /// </summary>
    public void UpdateRankInfo(int rank, GangBattleRankBean rankInfo)
    {
        UpdateBaseInfo(rankInfo);

        luckyObj.SetActive(false);
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        rankNumLab.text = sb.AppendFormat(LanUtil.GetLanStr(6901), rank).ToString();
        // Reward amounts come from the per-rank award config. Contribution and points use the same
        // localized format template.
        var awardCfg = CharacterRankMgr.GetGangBattleRankingAward(rank);
        sb.Clear();
        gangContributionLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), awardCfg.GangContribution).ToString();
        sb.Clear();
        gangPointLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), awardCfg.GangPoint).ToString();

        // Example with three sprite names: rank 1 uses entry 0 and rank 3 uses entry 2. Rank 4 is
        // greater than the count, so the tag is hidden.
        if (rank <= gangBattleRankPanel.topSpecialTagSprString.Count)
        {
            topSpecialTagSpr.gameObject.SetActive(true);
            topSpecialTagSpr.spriteName = gangBattleRankPanel.topSpecialTagSprString[rank - 1];
        }
        else
        {
            topSpecialTagSpr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The lucky row has no rank number, so it shows a fixed localized text. Its rewards come from
    /// the manager's lucky values, not from the per-rank award table.
    /// </summary>
    public void UpdateLuckRankInfo(GangBattleRankBean rankInfo)
    {
        UpdateBaseInfo(rankInfo);

        luckyObj.SetActive(true);
        topSpecialTagSpr.gameObject.SetActive(false);
        var mgr = Singleton<GameManager>.Instance.CharacterRankMgr;
        gangContributionLab.text = string.Format(LanUtil.GetLanStr(2004), mgr.LuckyGangContributionPoint);
        gangPointLab.text = string.Format(LanUtil.GetLanStr(2004), mgr.LuckyGangBuildPoint);
        rankNumLab.text = LanUtil.GetLanStr(4895);
    }

    /// <summary>
    /// Fields shared by ranked and lucky rows. Both callers run this first.
    /// </summary>
    private void UpdateBaseInfo(GangBattleRankBean rankInfo)
    {
        gangFag.Init(rankInfo.GangFlag);
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        gangScoreLab.text = sb.AppendFormat(LanUtil.GetLanStr(6928), rankInfo.GangScore).ToString();
        sb.Clear();
        captainNameLab.text = sb.AppendFormat(LanUtil.GetLanStr(6926), rankInfo.LeaderName).ToString();
        gangNameLab.text = rankInfo.GangName;

        // The default color index is 66. It becomes 67 only when the player has a gang whose
        // GangId equals this row's GangId, which highlights the player's own gang.
        int index = 66;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr.GangMgr.HasGang)
        {
            long gangId = gameMgr.GangMgr.GangDetail.Info.GangId;
            if (gangId == rankInfo.GangId)
                index = 67;
        }
        backgroundSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(index);
    }
}

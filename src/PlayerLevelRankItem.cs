/*
 * Fills one row of the player-level ranking from a PlayerLevelRankBean, taking the rank from the
 * bean itself. Ranks 1 to 3 show a title sprite and other ranks show a number label. The row also
 * shows name, VIP, gang, level and reward text, and highlights the main player's own row. A click
 * opens a detail view for the player most recently bound to the row.
 */
using UnityEngine;
using System.Text;

public class PlayerLevelRankItem : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public GameObject rankNumGo;
    public UILabel rankNumLab;
    public UILabel playerNameLbl;
    public UILabel vipLab;
    public UILabel gangNameLab;
    public UILabel levelLab;
    public UILabel rewardLab;

    public UISprite rankTitle;
    public string topOneSpName = "ui_RankNumber_1";
    public string topSecondSpName = "ui_RankNumber_2";
    public string topThirdSpName = "ui_RankNumber_3";

    public GameObject selfHight;
    public UIEventTrigger clickTrigger;
    /// <summary>
    /// Stored on every update because rows are recycled. A click then views the player the row
    /// currently shows.
    /// </summary>
    private long _playerId;

    private void Awake()
    {
        if (headIcon == null ||
            rankNumLab == null ||
            playerNameLbl == null ||
            vipLab == null ||
            gangNameLab == null ||
            levelLab == null ||
            rewardLab == null ||
            rankTitle == null ||
            selfHight == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerLevelRankItem bind error");
            }
            return;
        }

        // clickTrigger is optional and is not part of the required check above. Without it, the
        // row simply cannot be clicked.
        if (clickTrigger != null)
        {
            EventDelegate.Add(clickTrigger.onClick, OnCheckPlayerDetail);
        }
    }

    public void UpdateRankInfo(PlayerLevelRankBean rankInfo)
    {
        _playerId = rankInfo.PlayerId;
        headIcon.UpdateHead(rankInfo.CharacterId, rankInfo.StageLevel, rankInfo.GrowthLevel, true);
        int rankId = rankInfo.Rank;
        StringBuilder sb = Global.defaultStringBuilder;
        // Example: rank 2 hides the number object and uses topSecondSpName. Rank 7 hides the title
        // sprite and sets the label to "7".
        bool isTop = rankId <= 3;
        rankNumGo.SetActive(!isTop);
        rankTitle.gameObject.SetActive(isTop);
        if (isTop)
        {
            if (rankId == 1)
                rankTitle.spriteName = topOneSpName;
            else if (rankId == 2)
                rankTitle.spriteName = topSecondSpName;
            else if (rankId == 3)
                rankTitle.spriteName = topThirdSpName;
        }
        else
        {
            rankNumLab.text = rankId.ToString();
        }
        sb.Clear();
        playerNameLbl.text = rankInfo.PlayerName;
        vipLab.text = string.Format(LanUtil.GetLanStr(6501), rankInfo.VipLevel);
        sb.Clear();
        // A null or empty gang name is replaced by a localized placeholder text.
        if (string.IsNullOrEmpty(rankInfo.GangName))
        {
            gangNameLab.text = LanUtil.GetLanStr(6809);
        }
        else
        {
            gangNameLab.text = rankInfo.GangName;
        }
        sb.Clear();
        levelLab.text = rankInfo.PlayerLevel.ToString();
        sb.Clear();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The reward amount is looked up by rank in the rank manager. It is formatted with the
        // same template the other ranking rows use.
        int awardCount = gameMgr.CharacterRankMgr.GetPlayerLevelRankingAward(rankId);
        rewardLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), awardCount).ToString();
        long playerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;

        // Highlights the row when it shows the main player, including inside the panel's separate
        // self row.
        selfHight.SetActive(rankInfo.PlayerId == playerId);
    }

    private void OnCheckPlayerDetail()
    {
        Singleton<GameManager>.Instance.ViewPlayerMgr.ViewPlayerInfo(new PlayerLevelRankViewer(_playerId));
    }
}

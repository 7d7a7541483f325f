/*
 * Fills one row of the player-power ranking. The caller supplies the rank number, so the bean's
 * own rank is not used. Ranks 1 to 3 show a title sprite and other ranks show a number label. The
 * row also shows name, VIP, gang, fighting power and reward text, and highlights the main player.
 * A click opens a power-rank detail view for the player most recently bound to the row.
 */
using UnityEngine;
using System.Text;

public class PlayerPowerRankItem : MonoBehaviour
{
    public CharacterHeadIcon headIcon;
    public GameObject rankNumGo;
    public UILabel rankNumLab;
    public UILabel playerNameLbl;
    public UILabel vipLab;
    public UILabel gangNameLab;
    public UILabel powerLab;
    public UILabel rewardLab;

    public UISprite rankTitle;
    public string topOneSpName = "ui_RankNumber_1";
    public string topSecondSpName = "ui_RankNumber_2";
    public string topThirdSpName = "ui_RankNumber_3";

    public GameObject selfHight;
    public UIEventTrigger clickTrigger;
    /// <summary>
    /// Set on every update, because recycled rows change player. The click handler reads it.
    /// </summary>
    private long _playerId;

    private void Awake()
    {
        if (headIcon == null ||
            rankNumLab == null ||
            playerNameLbl == null ||
            vipLab == null ||
            rankTitle == null ||
            gangNameLab == null ||
            powerLab == null ||
            rewardLab == null ||
            selfHight == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("PlayerPowerRankItem bind error");
            }
            return;
        }

        // The click trigger is optional. Without it, this row cannot open player details.
        if (clickTrigger != null)
        {
            EventDelegate.Add(clickTrigger.onClick, OnCheckPlayerDetail);
        }
    }

    /// <summary>
    /// rankId is the list position plus one, or the manager's self rank when this row is the
    /// panel's self row.
    /// </summary>
    public void UpdateRankInfo(int rankId, PlayerFightingRankBean rank)
    {
        _playerId = rank.PlayerId;
        headIcon.UpdateHead(rank.CharacterId, rank.StageLevel, rank.GrowthLevel, true);
        StringBuilder sb = Global.defaultStringBuilder;
        // Example: rank 3 shows topThirdSpName and hides the number. Rank 4 shows the label "4"
        // instead.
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
        playerNameLbl.text = rank.PlayerName;
        vipLab.text = string.Format(LanUtil.GetLanStr(6501), rank.VipLevel);
        sb.Clear();
        // A null or empty gang name falls back to a localized placeholder.
        if (string.IsNullOrEmpty(rank.GangName))
        {
            gangNameLab.text = LanUtil.GetLanStr(6809);
        }
        else
        {
            gangNameLab.text = rank.GangName;
        }
        powerLab.text = rank.Fighting.ToString();
        sb.Clear();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The reward amount is looked up by rankId, not by anything stored in the bean.
        int awardCount = gameMgr.CharacterRankMgr.GetPlayerPowerRankingAward(rankId);
        rewardLab.text = sb.AppendFormat(LanUtil.GetLanStr(2004), awardCount).ToString();
        long playerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        // Marks the row that shows the main player.
        selfHight.SetActive(rank.PlayerId == playerId);
    }

    private void OnCheckPlayerDetail()
    {
        Singleton<GameManager>.Instance.ViewPlayerMgr.ViewPlayerInfo(new PlayerPowerRankViewer(_playerId));
    }
}

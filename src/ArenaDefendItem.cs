/*
 * Fills one row of the arena defence record from an ArenaDefendInfo. The row shows the win or loss
 * with a colour, how long ago the fight was, the opponent's name, the rank change, the opponent
 * team's fight ability and up to headList.Count character heads. The shared string builder is
 * cleared before each formatted label is built.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaDefendItem : MonoBehaviour
{
    public UILabel bSuccesLabel;

    public UILabel timeLabel;

    public UILabel opponentName;

    public UILabel fightingLabel;

    public UILabel rankChangeLabel;

    public List<CharacterHeadIcon> headList = new List<CharacterHeadIcon>();

    private void Awake()
    {
        if (bSuccesLabel == null
            || timeLabel == null
            || opponentName == null
            || fightingLabel == null
            || rankChangeLabel == null
            || headList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("ArenaDefendItem bind error");
            }

            return;
        }
    }

    public void InitArenaDefendItem(ArenaDefendInfo info)
    {
        string bSucces;
        Color color;
        // Only the value 1 counts as a win; any other value is shown as a loss in the not-enough
        // colour.
        if (info.IsWin == 1)
        {
            bSucces = LanUtil.GetLanStr(3207);
            color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.ENOUGH_COLOR);
        }
        else
        {
            bSucces = LanUtil.GetLanStr(3208);
            color = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.NOT_ENOUGH_COLOR);
        }

        bSuccesLabel.text = bSucces;
        bSuccesLabel.color = color;

        UpdateDefendTime(info);

        // Global.defaultStringBuilder is shared, so it is cleared before each use and its text is
        // copied out with ToString before the next reuse.
        var sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(3212), info.PlayerName);
        opponentName.text = sb.ToString();

        string rank;
        // The new rank is shown only when it differs from the old one; an unchanged rank gets a
        // fixed string.
        if (info.NewRank != info.OldRank)
        {
            rank = string.Format(LanUtil.GetLanStr(2527), info.NewRank);
        }
        else
        {
            rank = LanUtil.GetLanStr(2516);
        }

        rankChangeLabel.text = rank;

        var oppoCharacterInfos = info.GetOppoCharacterInfos();
        int fightAbility = ArenaMgr.GetFightAbility(oppoCharacterInfos);
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(3213), fightAbility);
        fightingLabel.text = sb.ToString();

        //设置角色头像信息
        SetCharacterHead(oppoCharacterInfos);
    }

    public void UpdateDefendTime(ArenaDefendInfo info)
    {
        // FightTime is negated if negative and converted from minutes to seconds, so -5 becomes 5
        // and then 300 seconds for FormatPassedTime.
        int fightTime = Mathf.Abs(info.FightTime);
        timeLabel.text = StringBuilderExtension.FormatPassedTime(fightTime * 60); //返回的防守时间为分钟
    }

    //设置角色头像信息
    private void SetCharacterHead(List<ArenaFightCharacterInfo> infoList)
    {
        // Slot i is filled and shown only when i < infoList.Count; with 5 heads and 3 characters,
        // heads 0–2 are updated and heads 3–4 are hidden.
        for (int i = 0; i < headList.Count; i++)
        {
            var head = headList[i];
            bool active = i < infoList.Count;
            if (active)
            {
                var info = infoList[i];
                head.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel);
            }

            head.gameObject.SetActive(active);
        }
    }
}

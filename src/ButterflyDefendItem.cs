/*
 * Fills one row of a rob-record list from a ButterflyRobRecord: a success or failure label with
 * its color, a count-change text, how long ago the fight was, the opponent's name and fight
 * ability, and up to headList.Count character heads. InitArenaDefendItem is the entry point and
 * calls UpdateDefendTime and SetCharacterHead itself. UpdateDefendTime is public, so the time text
 * can also be refreshed on its own. All text comes from LanUtil string ids, and the shared
 * Global.defaultStringBuilder is cleared before each use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButterflyDefendItem : MonoBehaviour
{
    public UILabel bSuccesLabel;
    public UILabel timeLabel;
    public List<CharacterHeadIcon> headList = new List<CharacterHeadIcon>();
    public UILabel opponentName;
    public UILabel fightingLabel;
    public UILabel rankChangeLabel;

    void Awake()
    {
        // This only logs, and only when Global.DEBUG is set. The component stays enabled, so an
        // unbound label fails later when InitArenaDefendItem writes to it.
        if (bSuccesLabel == null
            || timeLabel == null
            || headList == null
            || opponentName == null
            || fightingLabel == null
            || rankChangeLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("ButterflyDefendItem component not bind!");
            }
        }
    }

    public void InitArenaDefendItem(ButterflyRobRecord info)
    {
        
        string changeDesc;
        Color bColor;

        // True when Type is 1 and IsWin is 1, or when Type is anything else and IsWin is 0. It
        // picks the success or failure text and color below, and, when RobCount is 0, the change
        // text too.
        bool isAttacker;
        if (info.Type == 1)
        {
            isAttacker = info.IsWin == 1;
        }
        else
        {
            isAttacker = info.IsWin == 0;
        }
        // With RobCount 0, a Type 0 record gets its own text whatever the flag is. With a nonzero
        // count only Type decides, and the count is formatted into the text.
        if (info.RobCount == 0)
        {
            if (info.Type == 0)
            {
                changeDesc = LanUtil.GetLanStr(3215);
            }
            else if (isAttacker)
            {
                changeDesc = LanUtil.GetLanStr(3224);
            }
            else
            {
                changeDesc = LanUtil.GetLanStr(3223);
            }
        }
        else
        {
            if (info.Type == 0)
            {
                changeDesc = string.Format(LanUtil.GetLanStr(3214), info.RobCount);
            }
            else
            {
                changeDesc = string.Format(LanUtil.GetLanStr(3225), info.RobCount);
            }
        }
        if (isAttacker)
        {
            bSuccesLabel.text = LanUtil.GetLanStr(2507);
            bColor = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.ENOUGH_COLOR);
        }
        else
        {
            bSuccesLabel.text = LanUtil.GetLanStr(2508);
            bColor = SceneSingleton<ColorConfig>.Instance.GetColor(ColorConfig.NOT_ENOUGH_COLOR);
        }

        bSuccesLabel.color = bColor;
        rankChangeLabel.text = changeDesc;

        UpdateDefendTime(info);

        // The builder is shared, so it is cleared before each use and its contents are copied out
        // with ToString before the next Clear.
        System.Text.StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(2512), info.PlayerName);
        opponentName.text = sb.ToString();

        int fightAbility = ButterflyMgr.GetFightAbility(info.GetOppoCharacterInfos());
        sb.Clear();
        sb.AppendFormat(LanUtil.GetLanStr(2514), fightAbility);
        fightingLabel.text = sb.ToString();

        SetCharacterHead(info.GetOppoCharacterInfos());
    }

    private void SetCharacterHead(List<ArenaFightCharacterInfo> infoList)
    {
        // Each head slot is shown only while there is a matching entry. With 3 slots and 2 entries
        // the third slot is hidden, and entries beyond the slot count are ignored.
        for (int i = 0; i < headList.Count; ++i)
        {
            CharacterHeadIcon headObj = headList[i];
            bool isShowHead = i < infoList.Count;
            if (isShowHead)
            {
                ArenaFightCharacterInfo info = infoList[i];
                headObj.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel);
            }

            headObj.gameObject.SetActive(isShowHead);
        }
    }

    public void UpdateDefendTime(ButterflyRobRecord info)
    {
        string timeText;
        // The sign is dropped, so a negative FightTime reads the same as a positive one. Example:
        // 45 s gives 0 minutes and the seconds text; 90 s gives 1 minute and the second branch;
        // 1500 s gives 25 minutes, which reaches the last branch with 25 / 24 = 1.
        int fightTimeSeconds = info.FightTime;
        fightTimeSeconds = Mathf.Abs(fightTimeSeconds);
        int fightTimeMinutes = fightTimeSeconds / 60;
        int fightTimeHour = fightTimeMinutes / 24;

        if (fightTimeMinutes < 1)
        {
            timeText = string.Format(LanUtil.GetLanStr(2530), fightTimeSeconds.ToString());
        }
        else if (fightTimeMinutes >= 1 && fightTimeMinutes < 1 * 24)
        {
            timeText = string.Format(LanUtil.GetLanStr(2510), fightTimeMinutes);
        }
        else
        {
            timeText = string.Format(LanUtil.GetLanStr(2511), fightTimeHour);
        }
        timeLabel.text = timeText;
    }
}

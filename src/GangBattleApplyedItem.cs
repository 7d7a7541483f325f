/*
 * Fills one row of the sign-up list: server, gang and player labels, fight power, score and
 * win/loss counts, the fighting character heads, soul resonance icons, and an optional crown.
 * GangBattleApplyedInfoPanel calls SetApplyInfo for each row it shows.
 */
using UnityEngine;
using System.Collections.Generic;

// 帮派战报名列表项
public class GangBattleApplyedItem : MonoBehaviour
{
    public CharacterHeadIcon[] characterList;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;

    public UILabel labelServerName;
    public UILabel labelPlayerName;
    public UILabel labelGangName;
    public UILabel labelFightPower;
    public UILabel labelScore;
    public UISprite crown;
   
	// Use this for initialization
	void Awake ()
	{
	    // labelServerName is not part of this check.
	    if (labelPlayerName == null || labelGangName == null || labelFightPower == null ||
            labelScore == null || crown == null)
	    {
	        if (Global.DEBUG)
	        {
                Debug.LogError("GangBattleApplyedItem component not bind!");	            
	        }
	    }
	}

    public void SetApplyInfo(GangBattleFighterInfo info, string serverName, string gangName, int gangLevel, string crownSpriteName = null)
    {
        labelServerName.text = string.Format(LanUtil.GetLanStr(4890), serverName);
        labelGangName.text = string.Format(LanUtil.GetLanStr(4544), gangName, gangLevel);
        labelPlayerName.text = string.Format(LanUtil.GetLanStr(4856), info.PlayerName, info.PlayerLevel);
        labelFightPower.text = string.Format(LanUtil.GetLanStr(4873), info.Fighting);
        int score = GangBattleMgr.GetFightScore(info);
        // Losses are derived as FightTimes minus WinTimes; for example, 7 fights with 4 wins show
        // 3 losses.
        labelScore.text = string.Format(LanUtil.GetLanStr(4874), score, info.WinTimes, info.FightTimes - info.WinTimes);
        UpdateCharacterHead(info.GetFightCharacterInfos());
        UpdateSelfSoulResonanceList(info.GetSoulResonanceInfos());

        // A null or empty sprite name hides the crown, so rows reused from crowned entries lose
        // it.
        if (!string.IsNullOrEmpty(crownSpriteName))
        {
            crown.gameObject.SetActive(true);
            crown.spriteName = crownSpriteName;
        }
        else
        {
            crown.gameObject.SetActive(false);
        }
    }

    void UpdateCharacterHead(List<GangBattleFightCharacterInfo> infoList)
    {
        // Unused slots are hidden, where the sign-up panel instead clears them with an empty head.
        for (int i = 0; i < characterList.Length; i++)
        {
            CharacterHeadIcon head = characterList[i];
            bool valid = i < infoList.Count;
            if (valid)
            {
                GangBattleFightCharacterInfo info = infoList[i];
                head.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel);
            }

            // Set after the update, so a slot with data is shown and a slot without data is
            // hidden.
            head.gameObject.SetActive(valid);
        }
    }

    void UpdateSelfSoulResonanceList(List<GangBattleFightSoulResonanceInfo> list)
    {
        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            if (i < list.Count)
            {
                var info = list[i];
                // Unlike the sign-up panel, these icons show the level received with each entry.
                selfSoulResonanceIcoList[i].UpdateSoulResonance(info.ResonanceId, info.ResonanceLevel);
            }
            else
            {
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }
}

/*
 * Shows one arena team: a fight-ability label, an optional team-type label, a row of character
 * head icons and a row of resonance icons. For opponent data, fight ability is computed from the
 * characters and the resonance icons are filled. For ranking data, the stored fighting value is
 * used and the resonance icons are left untouched. Icon slots beyond the available data are hidden
 * or reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarriorsCharactersItem : MonoBehaviour
{
    public UILabel labelFightAbility;
    public UILabel labelCharacterType;

    public List<CharacterHeadIcon> characterList;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;

    private void Awake()
    {
        if (labelFightAbility == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsCharactersItem component not bind!");
            }
        }
    }

    public void SetCharactersInfo(TopArenaOpponentCharacterInfo info)
    {
        // Fight ability is computed by WarriorsMgr from the opponent's characters rather than read
        // from the info.
        int fightAbility = WarriorsMgr.GetFightAbility(info.GetOppoCharacters());
        UpdateCharacterInfo(info.Type,fightAbility);
        UpdateCharacterHead(info.GetOppoCharacters());
        UpdateSelfSoulResonanceList(info.GetResonanceSkills());
    }

    public void SetRankCharactersInfo(TopArenaRankingFightTeamInfo info)
    {
        UpdateCharacterInfo(info.Type, info.Fighting);
        UpdateCharacterHead(info.GetFightCharacters());
    }

    private void UpdateCharacterInfo(int team, int fightAbility)
    {
        labelFightAbility.text = string.Format(LanUtil.GetLanStr(104528),fightAbility);

        // The type label is optional; when it is not bound, it is simply left alone.
        if(labelCharacterType != null)
        {
            labelCharacterType.text = string.Format(LanUtil.GetLanStr(104501),team);
        }
    }

    private void UpdateCharacterHead(List<ArenaFightCharacterInfo> infoList)
    {
        // The loop runs over icon slots, not data: 5 icons with 3 characters fill slots 0–2 and
        // hide slots 3–4, and data beyond the icon count is ignored.
        for (int i = 0; i < characterList.Count; i++)
        {
            CharacterHeadIcon icon = characterList[i];
            bool isHaveData = i < infoList.Count;
            if(isHaveData)
            {
                ArenaFightCharacterInfo characterInfo = infoList[i];
                icon.UpdateHead(characterInfo.CharacterId, characterInfo.CharacterStageLevel, characterInfo.GrowthLevel);
            }

            icon.gameObject.SetActive(isHaveData);
        }
    }

    /// <summary>
    /// Same slot pattern as the overload above, for ranking fighter info, whose stage field is
    /// named CharacterStage.
    /// </summary>
    private void UpdateCharacterHead(List<TopArenaRankingFightersInfo> infoList)
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            CharacterHeadIcon icon = characterList[i];
            bool isHaveData = i < infoList.Count;
            if (isHaveData)
            {
                TopArenaRankingFightersInfo characterInfo = infoList[i];
                icon.UpdateHead(characterInfo.CharacterId, characterInfo.CharacterStage, characterInfo.GrowthLevel);
            }

            icon.gameObject.SetActive(isHaveData);
        }
    }

    private void UpdateSelfSoulResonanceList(List<SoulResonance> resonanceSkills)
    {
        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            if (i < resonanceSkills.Count)
            {
                SoulResonance sr = resonanceSkills[i];
                // SkillId is passed as both arguments.
                selfSoulResonanceIcoList[i].UpdateSoulResonance(sr.SkillId, sr.SkillId);
            }
            else
            {
                // Slots without a skill are reset to an empty skill rather than hidden.
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }
        }
    }

}

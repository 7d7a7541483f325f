/*
 * Fills one team card on the top arena screens: a fight-ability label, an optional team-type
 * label, a row of character head icons and, for opponent info, a row of soul resonance icons.
 * SetCharactersInfo asks TopArenaMgr to compute fight ability from the opponent characters.
 * SetRankCharactersInfo takes the precomputed Fighting value and leaves the resonance row as it
 * was. Both head-icon overloads walk the fixed, inspector-assigned icon list and hide any slot
 * past the data count.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopArenaCharactersItem : MonoBehaviour
{
    public UILabel labelFightAbility;
    public UILabel labelCharacterType;
    public List<CharacterHeadIcon> characterList;
    public List<SoulResonanceIco> selfSoulResonanceIcoList;

    /// <summary>
    /// Only labelFightAbility is checked, and the missing binding is logged only when Global.DEBUG
    /// is set.
    /// </summary>
    void Awake() {
        if (labelFightAbility == null && Global.DEBUG)
        {
            Debug.LogError("TopArenaCharactersItem component not bind!");
        }
    }

    public void SetCharactersInfo(TopArenaOpponentCharacterInfo info) {

        int fightAbility = TopArenaMgr.GetFightAbility(info.GetOppoCharacters());
        UpdateCharacterInfo(info.Type, fightAbility);
        UpdateCharacterHead(info.GetOppoCharacters());
        UpdateSelfSoulResonanceList(info.GetResonanceSkills());
    }
    public void SetRankCharactersInfo(TopArenaRankingFightTeamInfo info)
    {
        UpdateCharacterInfo(info.Type, info.Fighting);
        UpdateCharacterHead(info.GetFightCharacters());
    }

    void UpdateCharacterInfo(int team, int fightAbility) {
        labelFightAbility.text = string.Format(LanUtil.GetLanStr(104528), fightAbility);
        // The type label is optional, so cards without one show only the fight ability.
        if (labelCharacterType != null)
        {
            labelCharacterType.text = string.Format(LanUtil.GetLanStr(104501), team);
        }
    }

    void UpdateCharacterHead(List<ArenaFightCharacterInfo> infoList)
    {
        // The slots come from characterList, not from the data. With 5 icons and 3 characters,
        // slots 0-2 are filled and shown and slots 3-4 are hidden; data past the icon count is
        // dropped.
        for (int i = 0; i < characterList.Count; i++)
        {
            CharacterHeadIcon headIcon = characterList[i];
            bool isActive = i < infoList.Count;
            if (isActive)
            {
                ArenaFightCharacterInfo info = infoList[i];
                headIcon.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.GrowthLevel, true);
            }

            headIcon.gameObject.SetActive(isActive);
        }
    }
    void UpdateCharacterHead(List<TopArenaRankingFightersInfo> infoList)
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            CharacterHeadIcon headIcon = characterList[i];
            bool isActive = i < infoList.Count;
            if (isActive)
            {
                TopArenaRankingFightersInfo info = infoList[i];
                headIcon.UpdateHead(info.CharacterId, info.CharacterStage, info.GrowthLevel, true);
            }

            headIcon.gameObject.SetActive(isActive);
        }
    }

    void UpdateSelfSoulResonanceList(List<SoulResonance> resonanceSkills)  {
        for (int i = 0; i < selfSoulResonanceIcoList.Count; i++)
        {
            if (i < resonanceSkills.Count)
            {
                SoulResonance resonance = resonanceSkills[i];
                // The skill id is passed as both arguments of UpdateSoulResonance.
                selfSoulResonanceIcoList[i].UpdateSoulResonance(resonance.SkillId, resonance.SkillId);
            }
            else
            {
                // A slot with no matching skill is reset rather than hidden, so the row keeps its
                // fixed length.
                selfSoulResonanceIcoList[i].ResetEmptySkill();
            }

        }
    }
}

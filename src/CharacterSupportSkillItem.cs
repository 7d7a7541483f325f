/*
 * Fills one support-skill card with a fighter's name, head icon and fighter power, the given
 * level, and the description of the fighter's support skill at its level.
 */
using UnityEngine;

/// <summary>
/// 援助技能卡
/// </summary>
public class CharacterSupportSkillItem : MonoBehaviour
{
    public UILabel labLevel;
    public UILabel labCharacterName;
    public UILabel labFightAbility;
    public UILabel labAssist;
    public CharacterHeadIcon characterHead;

    void Awake()
    {
      if(labLevel == null || labCharacterName == null || labFightAbility == null || labAssist == null || characterHead == null)
      {
        if(Global.DEBUG)
        { 
          Debug.LogError("CharacterSoulSkillItem component not bind!");
        }
      }
    }
    //新版援助技能卡接口
    public void SetCharacter(FighterMin info,int charLevel)
    {
        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(info.Id);
        // With no character config, the card returns before touching any label, so a reused card
        // keeps its previous contents.
        if (config == null)
        {
            return;
        }
        labCharacterName.text = LanUtil.GetLanStr(config.Name);
        characterHead.UpdateHead(info.Id, info.Stage, info.GrowthLevel, true);
        // Fighter power is rounded up before formatting.
        labFightAbility.text = string.Format(LanUtil.GetLanStr(1032), Mathf.CeilToInt(info.FighterPower));
        labLevel.text = string.Format(LanUtil.GetLanStr(2419), charLevel);
        labAssist.text = Singleton<PassiveSkillManager>.Instance.GetPassiveSkillDesc(info.SupportSkillId, info.SupportSkillLevel);
    }
}

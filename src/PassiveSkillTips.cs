/*
 * Fills a skill tooltip when its OpenClosePanel starts opening, using the parameter passed to
 * Open. The parameter is cast to CharacterPassiveSkillIcoPanel.SkillInfo, and its tipsType decides
 * where the name and description come from. Passive and skeleton skills use the passive skill
 * manager; soul resonance uses its config table and description helper. The level line is
 * formatted from a localized pattern with the skill level.
 */
using UnityEngine;

public class PassiveSkillTips : MonoBehaviour
{
    public UILabel labSkillName;
    public UILabel labSkillDesc;
    public UILabel labSkillLevel;
    private OpenClosePanel _openClosePanel;

    #region MonoBehaviour

    void Awake()
    {
        if (labSkillName == null || labSkillDesc == null || labSkillLevel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulSkillTips component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }
    #endregion

    #region Panel Event

    void OnPanelStartOpen(object param)
    {
        // An open without a parameter leaves the labels as the previous open set them.
        if (param == null)
        {
            return;
        }
        CharacterPassiveSkillIcoPanel.SkillInfo info = (CharacterPassiveSkillIcoPanel.SkillInfo)param;
        UpdatePanel(info);
    }

    void UpdatePanel(CharacterPassiveSkillIcoPanel.SkillInfo info)
    {
        string skillName = string.Empty;
        string strContent = string.Empty;
        // Any other tipsType leaves the name and description empty, while the level line is still
        // written.
        if(info.tipsType == SkillTipsType.PassiveSkill)
        {
            PassiveSkillManager mgr = Singleton<PassiveSkillManager>.Instance;
            // The template and config lookups are dereferenced directly, so the skill id must
            // exist in the matching table.
            PassiveSkill template = mgr.GetTemplate(info.skillId);
            skillName = LanUtil.GetLanStr(template.NameId);
            strContent = mgr.GetPassiveSkillDesc(info.skillId, info.skillLevel);
        }
        else if (info.tipsType == SkillTipsType.SoulResonance)
        {
            SoulResonanceConfig template = Singleton<ConfigManager>.Instance.SoulResonanceConfig.GetConfigById(info.skillId);
            skillName = LanUtil.GetLanStr(template.Name);
            strContent = SoulResonanceMgr.GetSoulResonanceDesc(info.skillId, info.skillLevel);
        }
        else if (info.tipsType == SkillTipsType.SkeletonSkill)
        {
            PassiveSkillManager mgr = Singleton<PassiveSkillManager>.Instance;
            PassiveSkill template = mgr.GetTemplate(info.skillId);
            skillName = LanUtil.GetLanStr(template.NameId);
            strContent = mgr.GetPassiveSkillDesc(info.skillId, info.skillLevel);
        }

        labSkillName.text = skillName;
        labSkillDesc.text = strContent;
        labSkillLevel.text = string.Format(LanUtil.GetLanStr(2419), info.skillLevel);
    }
    #endregion
}

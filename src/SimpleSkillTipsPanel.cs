/*
 * Shows a skill name and description in a tooltip, either filled when its OpenClosePanel starts
 * opening or set directly through SetSkillDes.
 */
using UnityEngine;

public class SimpleSkillTipsPanel : MonoBehaviour {
    public UILabel labSkillName;
    public UILabel labSkillDesc;
    OpenClosePanel _openClosePanel;

    void Awake () {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
    }

    void OnPanelStartOpen(object param) {
        int itemId = -1;
        if (param != null) {
            // Convert.ToInt32 accepts a boxed number or a numeric string. A parameter equal to -1
            // is treated like no parameter.
            itemId = System.Convert.ToInt32(param);
        }
        if (itemId != -1) {
            UpdatePanel(itemId);
        }
    }

    void UpdatePanel(int skillId) {

        // The id is looked up as a soul ability first, then as a regular skill. If neither exists,
        // the labels keep their previous text.
        SoulAbilityConfig config = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(skillId);
        if (config != null) {
            labSkillName.text = LanUtil.GetLanStr(config.Name);
            labSkillDesc.text = LanUtil.GetLanStr(config.Desc);
        } else {
            SkillConfig skillConfig = Singleton<ConfigManager>.Instance.Skill.GetConfigById(skillId);
            if (skillConfig != null) {
                labSkillName.text = LanUtil.GetLanStr(skillConfig.Name);
                labSkillDesc.text = LanUtil.GetLanStr(skillConfig.Desc);
            }
        }
    }

    public void SetSkillDes(string name, string des) {
        labSkillName.text = name;
        labSkillDesc.text = des;
    }

    public void OnClickBackground() {
        //手动关闭
        Singleton<UIManager>.Instance.ClosePanel(PanelType.SimpleSkillTipsPanel,false);
    }
	
	
}

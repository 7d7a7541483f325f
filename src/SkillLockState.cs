/*
 * Shows one equipment breach skill: its passive skill icon and, while the breach level is not
 * below the given level, an unlock-level label and the skill name. It fires effectEvent when a
 * breach has just reached this skill, and opens the skill tips on click.
 */
using System.Text;
using UnityEngine;

public class SkillLockState : MonoBehaviour
{
    public UISprite imgSkillIcon;
    public UILabel labUnlockLevel;
    public UILabel labSkillName;

    private UIButton btnIcon;
    private int _skillId;
    public EventDelegate effectEvent;
    // Use this for initialization
    void Awake()
    {
        btnIcon = GetComponent<UIButton>();
    }

    public void UpdateInfo(EquipmentBreachConfig config, int level,bool isBreach)
    {
        _skillId = config.ActivateSkill;
        ResourceConfig resConfig = null;
        ResourceConfig.Resource iconRes = ResourceConfig.GetResource(ResourceConfig.ResourceType.PassiveSkill, _skillId, out resConfig);
        if (iconRes != null)
        {
            imgSkillIcon.atlas = resConfig.IconAtlas;
            imgSkillIcon.spriteName = iconRes.iconSprite;
            if (btnIcon != null)
            {
                btnIcon.normalSprite = iconRes.iconSprite;
            }
        }

        // The skill is locked while BreachLevel >= level, and the label shows BreachLevel + 1, so
        // a BreachLevel of 3 with a level of 2 shows 4.
        if (config.BreachLevel >= level)
        {
            StringBuilder sb = Global.defaultStringBuilder;
            sb.Clear();
            labUnlockLevel.text = sb.AppendFormat(LanUtil.GetLanStr(2443), config.BreachLevel + 1).ToString();
            SoulAbilityConfig ability = Singleton<ConfigManager>.Instance.SoulAbility.GetConfigById(_skillId);
            if (ability != null)
            {
                sb.Clear();
                labSkillName.text = sb.AppendFormat(LanUtil.GetLanStr(2442), LanUtil.GetLanStr(ability.Name)).ToString();
                 labUnlockLevel.gameObject.SetActive(true);
            }
            else
            {
                 labUnlockLevel.gameObject.SetActive(false);
            }
            labUnlockLevel.gameObject.SetActive(true);
        }
        else
        {
            labUnlockLevel.gameObject.SetActive(false);
            imgSkillIcon.CustomMaterial = null;
        }

        // Fires only during a breach when level is exactly one past BreachLevel, the first level
        // at which the lock condition above no longer holds.
        if (isBreach && level == config.BreachLevel+1 && effectEvent != null)
        {
            effectEvent.Execute();
        }
    }

    void OnClick()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // NGUI sends OnClick to this GameObject; the skill id goes to the panel as its open
        // parameter.
        uiMgr.OpenPanel(PanelType.SimpleSkillTipsPanel, false, _skillId);
    }
}

/*
 * Shows an assist skill's icon, greyed with the desaturate material when locked. If an
 * unlockSchedule label is bound, it also shows how many of the skill's required girls have been
 * met. Clicking opens the simple skill tips panel for the stored id's skill.
 */
using UnityEngine;

public class GirlsAssistIcon : MonoBehaviour
{
    public UISprite icon;
    public UISprite iconFrame;
    public UILabel unlockSchedule;

    private int _assistSkillId;

    public void InitAssistIcon(int assistSkillId, bool isLocked)
    {
        _assistSkillId = assistSkillId;
        ResourceConfig resourceConfig;
        var resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.AssistSkill, assistSkillId, out resourceConfig);
        if (resource != null)
        {
            icon.atlas = resourceConfig.IconAtlas;
            icon.spriteName = resource.iconSprite;
        }

        if (isLocked)
        {
            icon.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
        }
        else
        {
            icon.CustomMaterial = null;
        }

        if (unlockSchedule == null)
        {
            return;
        }

        var metList = Singleton<GameManager>.Instance.GirlMgr.MetGirlIdList;
        var config = Singleton<ConfigManager>.Instance.AssistSkill.GetConfigById(assistSkillId);
        var count = 0;
        // Counts the required girls found in the met list; for example, 2 of 3 met fills the text
        // with 2 and 3.
        for (var i = 0; i < config.NeedGirl.Length; i++)
        {
            if (metList.Contains(config.NeedGirl[i]))
            {
                count++;
            }
        }
        unlockSchedule.text = string.Format(LanUtil.GetLanStr(1004), count, config.NeedGirl.Length);
    }

    /// <summary>
    /// Uses the id stored by InitAssistIcon to find the skill shown in the tips panel.
    /// </summary>
    private void OnClick()
    {
        var config = Singleton<ConfigManager>.Instance.AssistSkill.GetConfigById(_assistSkillId);
        UIManager ui = Singleton<UIManager>.Instance;
        ui.OpenPanel(PanelType.SimpleSkillTipsPanel, false, config.SkillId);
    }
}

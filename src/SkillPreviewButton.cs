/*
 * Shows a skill's icon. On click it opens the skill preview panel for the stored character and
 * skill, then raises PreviewSkillEvent. UpdateSkillInfo must run before a click so that the skill
 * and character ids are set.
 */
using UnityEngine;


public class SkillPreviewButton : MonoBehaviour {

    public UIButton previewSkillBtn;

    private int _skillId;
    private int _curCharId;
    public UISprite icoSpr;
    
    void Awake() {
	    if(previewSkillBtn == null || icoSpr == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("skill simple info bind error");
            return;
        }

        EventDelegate.Add(previewSkillBtn.onClick, PreviewSkill);
	}

    public void UpdateSkillInfo(SkillDescription info, int charId)
    {
        _skillId = info.skillId;
        _curCharId = charId;

        ResourceConfig rc = null;
        // When no icon resource is found, the sprite keeps its previous atlas and sprite name.
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.SkillIco, _skillId, out rc);
        if (res != null)
        {
            icoSpr.atlas = rc.IconAtlas;
            icoSpr.spriteName = res.iconSprite;
        }
    }
    public event Callback PreviewSkillEvent;

    void PreviewSkill()
    {
        CharacterPreviewInfo info = new CharacterPreviewInfo();
        info.charId = _curCharId;
        info.stage = ConfigManager.Instance.Skill.GetStage(_skillId);
        // The preview takes an array, so a one-element array previews just this skill.
        info.skillId = new int[] { _skillId };
        UIManager.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, info);

        if(PreviewSkillEvent != null)
            PreviewSkillEvent();
    }
}

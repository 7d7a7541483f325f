/*
 * Row that shows a skill's localized name and description and remembers the skill and character
 * ids passed to UpdateSkillInfo. Its preview button opens the skill preview panel with a one-skill
 * list built from those ids, then raises PreviewSkillEvent.
 */
using UnityEngine;

public class SkillSimpleInfo : MonoBehaviour
{
	public UILabel skillName;
	public UILabel skillInfo;
	public UIButton previewSkillBtn;

	private int _skillId;
	private int _curCharId;
	
	public event Callback PreviewSkillEvent;

	// Use this for initialization
	private void Awake()
	{
		if (skillName == null || skillInfo == null || previewSkillBtn == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("skill simple info bind error");
			}
			return;
		}

		this.previewSkillBtn.onClick.Add(new EventDelegate(PreviewSkill));
	}
	
	public void UpdateSkillInfo(SkillDescription info, int charId)
	{
		this.skillName.text = LanUtil.GetLanStr(info.name);
		this.skillInfo.text = LanUtil.GetLanStr(info.desc);
		this._skillId = info.skillId;
		this._curCharId = charId;
	}

	private void PreviewSkill()
	{
		CharacterPreviewInfo previewInfo = new CharacterPreviewInfo();
		previewInfo.charId = this._curCharId;
		// The stage is looked up from the stored skill id, so UpdateSkillInfo has to run before
		// the button is used.
		previewInfo.stage = Singleton<ConfigManager>.Instance.Skill.GetStage(_skillId);
		// A single-entry list makes the preview panel close after this skill instead of advancing.
		previewInfo.skillId = new int[] { _skillId };

		Singleton<UIManager>.Instance.OpenPanel(PanelType.SkillPreviewPanel, false, previewInfo);
		if (PreviewSkillEvent != null)
        {
            PreviewSkillEvent();
        }
	}
}

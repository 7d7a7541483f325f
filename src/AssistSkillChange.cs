/*
 * Shows the selected assist skills as icons and opens the assist skill panel when the button is
 * clicked. Whenever the Assist manager raises its selection-changed event, each selected id is
 * drawn into the matching sprite slot in order. Slots that have no selection get their sprite name
 * cleared.
 */
using UnityEngine;

public class AssistSkillChange : MonoBehaviour
{
	public UIButton changeAssistSkillBtn;
	public System.Collections.Generic.List<UISprite> skillImgList;

	public void Awake()
	{
		if(changeAssistSkillBtn == null || skillImgList == null || skillImgList.Count == 0)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("AssistSkillChange bind error");
			}
			// With a missing binding, neither the click handler nor the event subscription is
			// added.
			return;
		}
		EventDelegate.Add (changeAssistSkillBtn.onClick, ShowAssistSkill);
		GameManager gameMgr = GameManager.Instance;
		gameMgr.Assist.SelectedAssistSkillChangedEvent += UpdateAssistSkill;
	}

	private void OnDestroy()
	{
		GameManager gameMgr = GameManager.Instance;
		if (gameMgr != null) 
		{
			gameMgr.Assist.SelectedAssistSkillChangedEvent -= UpdateAssistSkill;
		}
	}

	private void ShowAssistSkill()
	{
		UIManager.Instance.OpenPanel (PanelType.AssistSkillPanel);
	}

	public void UpdateAssistSkill()
	{
		System.Collections.Generic.List<int> selectedIds = GameManager.Instance.Assist.SelectedIds;
		int i = 0, count = selectedIds.Count;
		UISprite sprite;
		for (; i < count; i++)
		{
			sprite = skillImgList [i];
			int skillId = selectedIds [i];
			ResourceConfig resourceConfig = null;
			
			ResourceConfig.Resource resource = ResourceConfig.GetResource (
				ResourceConfig.ResourceType.AssistSkill, skillId, out resourceConfig);
			// If no resource is found for an id, that slot keeps whatever it showed before.
			if (resource != null)
			{
				sprite.atlas = resourceConfig.IconAtlas;
				sprite.spriteName = resource.iconSprite;
			}
		}

		// Slots past the last selected id are blanked. With 2 ids and 4 slots, slots 2 and 3 get
		// an empty sprite name.
		count = skillImgList.Count;
		for (; i < count; i++)
		{
			sprite = skillImgList [i];
			sprite.spriteName = string.Empty;
		}
	}
}

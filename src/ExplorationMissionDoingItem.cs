/*
 * Shows one in-progress exploration mission slot: its icon, its level, and a countdown that the
 * owning panel refreshes through OnRefreshTimeUpdate. Clicking the icon opens the mission tips
 * while time remains and requests the mission's rewards once the countdown is over.
 */
using UnityEngine;

public class ExplorationMissionDoingItem : MonoBehaviour
{
	public UISprite _iconSprite;

	public UILabel _missionLevelLbl;

	public UILabel _countDownLbl;

	public OpenClosePanel _missionTipsPanel;

	public UIEventTriggerEx iconTrigger;

	private ExplorationMissionData _data;

	private void Awake()
	{
		// If any binding is missing the click handler is never attached, so the slot can still
		// display but ignores clicks.
		if (this._iconSprite == null || this._countDownLbl == null || this._missionLevelLbl == null || this._missionTipsPanel == null || this.iconTrigger == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("DiscoveryDoing bind error");
			}
			return;
		}
		EventDelegate.Add(this.iconTrigger.onClick, new EventDelegate.Callback(this.ShowTaskInfo));
	}

	public void SetData(ExplorationMissionData data)
	{
		this._data = data;
		this.Refresh();
	}

	private void Refresh()
	{
		// A null mission hides the slot; the main panel passes null for slots beyond the current
		// mission count.
		if (this._data == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		ResourceConfig resourceConfig;
		ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.ExplorationMissionIcon, this._data.MissionConfig.ResourceID, out resourceConfig);
		if (resource != null)
		{
			this._iconSprite.atlas = resourceConfig.IconAtlas;
			this._iconSprite.spriteName = resource.iconSprite;
		}
		this._missionLevelLbl.text = this._data.MissionConfig.Level.ToString();
		this.OnRefreshTimeUpdate();
	}

	public void OnRefreshTimeUpdate()
	{
		if (this._data == null)
		{
			return;
		}
		this._countDownLbl.text = StringBuilderExtension.TimeToString2(this._data.Data.countDown);
	}

	private void ShowTaskInfo()
	{
		if (this._data == null)
		{
			return;
		}
		// For example, a countDown of 0 sends the reward request for missionId instead of opening
		// the tips.
		if (this._data.Data.countDown > 0)
		{
			this._missionTipsPanel.Open(false, this._data, null);
		}
		else
		{
			Singleton<GameManager>.Instance.ExplorationMissionMgr.ReqGetExplorationMissionRewardsMessage(this._data.Data.missionId);
		}
	}
}

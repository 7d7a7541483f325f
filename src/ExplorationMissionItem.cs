/*
 * Shows one offered exploration mission with its name, icon, level, duration and reward icons,
 * plus either an accept button or an accepted marker depending on the mission state. Accepting is
 * checked against the running-mission cap and the daily accept count. Only then does the character
 * selection panel open, with this mission as its parameter. Clicking the icon shows the mission
 * description as a simple tip.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplorationMissionItem : MonoBehaviour
{
	public OpenClosePanel _selectCharacterPanel;

	public UILabel _titleLbl;

	public UISprite _icon;

	public UIEventTrigger _iconTrigger;

	public UILabel _missionLevelLbl;

	public Transform _itemParent;

	public ItemIconInfo _itemTemp;

	public UILabel _discoveryTimeLbl;

	public UIButton _acceptTaskBtn;

	public GameObject _acceptedMisionSprite;

	public UIGrid _uigrid;

	public OpenClosePanel _tipsPanel;

	private ExplorationMissionData _data;

	/// <summary>
	/// Pool of reward icons reused across SetData calls; SetReward grows it when a mission has more
	/// rewards than the pool holds.
	/// </summary>
	private List<ItemIconInfo> _itemIconInfoList = new List<ItemIconInfo>();

	private void Awake()
	{
		if (this._titleLbl == null || this._icon == null || this._missionLevelLbl == null || this._itemParent == null || this._itemTemp == null || this._discoveryTimeLbl == null || this._acceptTaskBtn == null || this._acceptedMisionSprite == null || this._uigrid == null || this._tipsPanel == null || this._iconTrigger == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ExplorationMissionItem bind error");
			}
			return;
		}
		EventDelegate.Add(this._acceptTaskBtn.onClick, new EventDelegate.Callback(this.OnAcceptTask));
		EventDelegate.Add(this._iconTrigger.onClick, new EventDelegate.Callback(this.ShowTaskInfo));
	}

	private void OnAcceptTask()
	{
		if (this._data == null)
		{
			return;
		}
		// Three running missions is the cap, matching the three in-progress slots the main panel
		// requires.
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.CurMissions.Count >= 3)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159904), null);
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.DailyAcceptCount <= 0)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159900), null);
			return;
		}
		// A state other than 0 means the mission can no longer be accepted, so the click does
		// nothing.
		if (this._data.Data.state == 0)
		{
			this._selectCharacterPanel.Open(false, this._data, null);
		}
	}

	public void SetData(ExplorationMissionData data)
	{
		this._data = data;
		this.Refresh();
	}

	private void Refresh()
	{
		if (this._data == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		bool canAccept = this._data.Data.state == 0;
		this._acceptedMisionSprite.SetActive(!canAccept);
		this._acceptTaskBtn.gameObject.SetActive(canAccept);
		this._titleLbl.text = LanUtil.GetLanStr(this._data.MissionConfig.Name);
		this._missionLevelLbl.text = this._data.MissionConfig.Level.ToString();
		ResourceConfig resourceConfig;
		ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.ExplorationMissionIcon, this._data.MissionConfig.ResourceID, out resourceConfig);
		if (resource != null)
		{
			this._icon.atlas = resourceConfig.IconAtlas;
			this._icon.spriteName = resource.iconSprite;
		}
		// Time is multiplied by 60 before formatting; for example, a Time of 30 is passed as 1800.
		this._discoveryTimeLbl.text = StringBuilderExtension.TimeToString2(this._data.MissionConfig.Time * 60);
		ExplorationMissionMainPanel.SetReward(this._data.RewardItems, this._itemIconInfoList, this._itemTemp, this._itemParent);
		// Repositioning after SetReward lays out the icons it just activated or created.
		this._uigrid.Reposition();
	}

	private void ShowTaskInfo()
	{
		if (this._data == null)
		{
			return;
		}
		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(this._data.MissionConfig.Describe), null);
	}
}

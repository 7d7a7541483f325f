/*
 * Controls the main exploration mission view: three offered-mission slots, three in-progress
 * slots, and labels for the free-refresh countdown, the refresh cost and the daily refresh and
 * accept counts. All content comes from ExplorationMissionMgr.MissionPanelData. Awake subscribes
 * each redraw method to a manager event, and the open event runs them all once before subscribing
 * to the refresh-time tick. The close event removes that tick. Every handler returns early while
 * the panel is closed, and the data-driven ones also return while the manager has no panel data.
 * Server error codes become tips, rewards open the shared reward panel, and the static SetReward
 * lays out pooled reward icons for the mission items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ExplorationMissionMainPanel : MonoBehaviour
{
	private OpenClosePanel _openClosePanel;

	public ExplorationMissionTipsPanel _missionTipsPanel;

	public UIButton _refreshMissionListBtn;

	public UILabel _freeRefreshTimeLbl;

	public UILabel _canAcceptTaskCountLbl;

	public UILabel _refreshMissionCountLbl;

	public UILabel _fefreshNeedCostCountLbl;

	public List<ExplorationMissionDoingItem> _explorationMissionDoingItemList;

	public List<ExplorationMissionItem> _explorationMissionItemList;

	private void Awake()
	{
		// Exactly three slots of each kind are required. Any other count or a missing label stops
		// setup, leaving no events bound and the refresh button without a handler.
		if (this._refreshMissionListBtn == null || this._freeRefreshTimeLbl == null || this._canAcceptTaskCountLbl == null || this._refreshMissionCountLbl == null || this._explorationMissionDoingItemList == null || this._explorationMissionDoingItemList.Count != 3 || this._explorationMissionItemList == null || this._explorationMissionItemList.Count != 3)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ExplorationMissionMainPanel bind error");
			}
			return;
		}
		this._openClosePanel = base.GetComponent<OpenClosePanel>();
		if (this._openClosePanel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("(ExplorationMissionPenel Component Error: OpenClosePanel should be added.");
			}
			return;
		}
		this.BindEvent();
		EventDelegate.Add(this._refreshMissionListBtn.onClick, new EventDelegate.Callback(this.OnRefreshMissionList));
	}

	private void OnRefreshMissionList()
	{
		// Only the soul and refresh-count refusals get feedback here; any other status shows
		// nothing from this method.
		ExplorationStatus explorationStatus = Singleton<GameManager>.Instance.ExplorationMissionMgr.ReqRefreshExplorationMissionsMessage();
		if (explorationStatus == ExplorationStatus.SoulNotEnough)
		{
			Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
		}
		else if (explorationStatus == ExplorationStatus.TimesNotEnough)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159901), null);
		}
	}

	private void OnPanelStartOpen(object arg1)
	{
		// The redraws run on open because updates that arrived while closed were dropped by their
		// IsOpened guards.
		this.OnRefreshExplorationMissions();
		this.OnRefreshDoingExplorationMissions();
		this.OnCanAcceptMissionCountChange();
		this.OnFreeRefreshCountChange();
		this.OnRefreshTimeUpdate();
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshTimeUpdateEvent += new Callback(this.OnRefreshTimeUpdate);
	}

	private void OnPanelStartClose()
	{
		// Pairs with the subscription in OnPanelStartOpen, so the refresh-time tick only reaches
		// this panel between open and close.
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshTimeUpdateEvent -= new Callback(this.OnRefreshTimeUpdate);
	}

	private void OnRefreshExplorationMissions()
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData == null)
		{
			return;
		}
		int count = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.Missions.Count;
		// Slot i shows Missions[i] while i is below the mission count and is hidden through
		// SetData(null) otherwise. For example, with two missions slots 0 and 1 are filled and
		// slot 2 is hidden. Missions beyond the third slot are not shown.
		for (int i = 0; i < this._explorationMissionItemList.Count; i++)
		{
			ExplorationMissionItem explorationMissionItem = this._explorationMissionItemList[i];
			if (i < count)
			{
				explorationMissionItem.SetData(Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.Missions[i]);
			}
			else
			{
				explorationMissionItem.SetData(null);
			}
		}
	}

	private void OnRefreshDoingExplorationMissions()
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData == null)
		{
			return;
		}
		// Same slot filling as the offered list, using CurMissions for the in-progress slots.
		int count = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.CurMissions.Count;
		for (int i = 0; i < this._explorationMissionDoingItemList.Count; i++)
		{
			ExplorationMissionDoingItem explorationMissionDoingItem = this._explorationMissionDoingItemList[i];
			if (i < count)
			{
				explorationMissionDoingItem.SetData(Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.CurMissions[i]);
			}
			else
			{
				explorationMissionDoingItem.SetData(null);
			}
		}
	}

	private void OnFreeRefreshCountChange()
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData == null)
		{
			return;
		}
		int refreshTime = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.MissionSetting.RefreshTime;
		int dailyRefreshCount = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.DailyRefreshCount;
		// Format string 3427 takes the daily refresh count first and the configured RefreshTime
		// second. The accept label below reuses it with DailyAcceptCount and ReceivedTime.
		this._refreshMissionCountLbl.text = string.Format(LanUtil.GetLanStr(3427), dailyRefreshCount, refreshTime);
	}

	private void OnCanAcceptMissionCountChange()
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData == null)
		{
			return;
		}
		int dailyAcceptCount = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.DailyAcceptCount;
		int receivedTime = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.MissionSetting.ReceivedTime;
		this._canAcceptTaskCountLbl.text = string.Format(LanUtil.GetLanStr(3427), dailyAcceptCount, receivedTime);
	}

	private void OnRefreshTimeUpdate()
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData == null)
		{
			return;
		}
		// FreeFreshTime is formatted as a countdown; the cost label shows the configured
		// ClearCDCost.
		this._freeRefreshTimeLbl.text = StringBuilderExtension.TimeToString2(Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.FreeFreshTime);
		this._fefreshNeedCostCountLbl.text = Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData.MissionSetting.ClearCDCost.ToString();
	}

	/// <summary>
	/// Per-tick update of every in-progress countdown. The tips panel is refreshed only while its
	/// object is active, so a hidden tips panel is not redrawn.
	/// </summary>
	private void OnDoingTimeUpdate()
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		if (Singleton<GameManager>.Instance.ExplorationMissionMgr.MissionPanelData == null)
		{
			return;
		}
		for (int i = 0; i < this._explorationMissionDoingItemList.Count; i++)
		{
			ExplorationMissionDoingItem explorationMissionDoingItem = this._explorationMissionDoingItemList[i];
			explorationMissionDoingItem.OnRefreshTimeUpdate();
		}
		if (this._missionTipsPanel.gameObject.activeSelf)
		{
			this._missionTipsPanel.OnRefreshTimeUpdate();
		}
	}

	private void OnResErrorEvent(int errorId)
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		MessageError messageError = (MessageError)errorId;
		// The no-accept and no-refresh errors reuse texts 159900 and 159901, the same tips shown
		// by the local accept and refresh checks. Any error code not listed here shows nothing.
		switch (messageError)
		{
		case MessageError.EXPLORE_ROLE_CHARACTER_TYPE_ERROR:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159902), null);
			break;
		case MessageError.EXPLORE_ROLE_SEX_TYPE_ERROR:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159903), null);
			break;
		default:
			if (messageError != MessageError.EXPLORE_NO_ACCEPT_ERROR)
			{
				if (messageError != MessageError.EXPLORE_NO_REFRESH_ERROR)
				{
					switch (messageError)
					{
					case MessageError.EXPLORE_DOING_NUM_ERROR:
						Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159905), null);
						break;
					case MessageError.EXPLORE_IS_DOING_ERROR:
						Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159906), null);
						break;
					case MessageError.EXPLORE_NOT_IN_LIST_ERROR:
						Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159907), null);
						break;
					case MessageError.EXPLORE_NOT_IN_DOING_LIST_ERROR:
						Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159908), null);
						break;
					case MessageError.EXPLORE_STATE_ERROR:
						Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159909), null);
						break;
					case MessageError.EXPLORE_TIME_ERROR:
						Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159910), null);
						break;
					}
				}
				else
				{
					Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159901), null);
				}
			}
			else
			{
				Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159900), null);
			}
			break;
		}
	}

	private void OnGetReward(List<ItemInfo> rewardList)
	{
		if (!this._openClosePanel.IsOpened)
		{
			return;
		}
		// Nothing is shown if the reward panel or its RewardPanel component is unavailable;
		// otherwise the panel is opened and then filled with the list.
		OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
		if (panel == null)
		{
			return;
		}
		RewardPanel component = panel.GetComponent<RewardPanel>();
		if (component == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("RewardPanel is missing");
			}
			return;
		}
		panel.Open(false, null, null);
		component.UpdateReward(rewardList, null, null, false);
	}

	private void BindEvent()
	{
		this._openClosePanel.OnOpenStartEvent += new Callback<object>(this.OnPanelStartOpen);
		this._openClosePanel.OnCloseStartEvent += new Callback(this.OnPanelStartClose);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshExplorationMissionsEvent += new Callback(this.OnRefreshExplorationMissions);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshDoingExplorationMissionsEvent += new Callback(this.OnRefreshDoingExplorationMissions);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnFreeRefreshCountChangeEvent += new Callback(this.OnFreeRefreshCountChange);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnCanAcceptMissionCountChangeEvent += new Callback(this.OnCanAcceptMissionCountChange);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnDoingTimeUpdateEvent += new Callback(this.OnDoingTimeUpdate);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnGetRewardEvent += new Callback<List<ItemInfo>>(this.OnGetReward);
		Singleton<GameManager>.Instance.ExplorationMissionMgr.OnErrorEvent += new Callback<int>(this.OnResErrorEvent);
	}

	private void UnBindEvent()
	{
		// Each part is guarded because at teardown the component or the GameManager singleton may
		// already be gone. The refresh-time tick is removed here too in case the panel is
		// destroyed while open.
		if (this._openClosePanel != null)
		{
			this._openClosePanel.OnOpenStartEvent -= new Callback<object>(this.OnPanelStartOpen);
			this._openClosePanel.OnCloseStartEvent -= new Callback(this.OnPanelStartClose);
		}
		GameManager instance = Singleton<GameManager>.Instance;
		if (instance != null)
		{
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshExplorationMissionsEvent -= new Callback(this.OnRefreshExplorationMissions);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshDoingExplorationMissionsEvent -= new Callback(this.OnRefreshDoingExplorationMissions);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnFreeRefreshCountChangeEvent -= new Callback(this.OnFreeRefreshCountChange);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnCanAcceptMissionCountChangeEvent -= new Callback(this.OnCanAcceptMissionCountChange);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnDoingTimeUpdateEvent -= new Callback(this.OnDoingTimeUpdate);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnGetRewardEvent -= new Callback<List<ItemInfo>>(this.OnGetReward);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnErrorEvent -= new Callback<int>(this.OnResErrorEvent);
			Singleton<GameManager>.Instance.ExplorationMissionMgr.OnRefreshTimeUpdateEvent -= new Callback(this.OnRefreshTimeUpdate);
		}
	}

	private void OnDestroy()
	{
		this.UnBindEvent();
	}

	/// <summary>
	/// Lays out one icon per reward, reusing the caller's pool. Icon j comes from the pool when j
	/// is below its size; otherwise it is instantiated under parent and appended, so the pool only
	/// grows. For example, with two pooled icons and four rewards, two icons are reused and two
	/// created, and a later call with one reward activates only the first. Rewards with itemCount 0
	/// use the SetItem overload without a count.
	/// </summary>
	public static void SetReward(List<RewardItem> rewardItems, List<ItemIconInfo> itemIconInfos, ItemIconInfo template, Transform parent)
	{
		int rewardCount = rewardItems.Count;
		int iconCount = itemIconInfos.Count;
		int i = 0;
		// Hiding by child index covers every object under parent, not just pool entries, so icons
		// left over from a call with more rewards stay hidden.
		int childCount = parent.childCount;
		while (i < childCount)
		{
			parent.GetChild(i).gameObject.SetActive(false);
			i++;
		}
		for (int j = 0; j < rewardCount; j++)
		{
			ItemIconInfo itemIconInfo = null;
			if (j < iconCount)
			{
				itemIconInfo = itemIconInfos[j];
			}
			else
			{
				itemIconInfo = UnityEngine.Object.Instantiate<ItemIconInfo>(template, parent);
				itemIconInfos.Add(itemIconInfo);
			}
			RewardItem rewardItem = rewardItems[j];
			if (rewardItem.itemCount == 0)
			{
				itemIconInfo.SetItem(rewardItem.itemId, null, 0);
			}
			else
			{
				itemIconInfo.SetItem(rewardItem.itemId, rewardItem.itemCount, null, 0);
			}
			itemIconInfo.SetActive(true);
		}
	}
}

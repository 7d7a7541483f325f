/*
 * Shows the trial bosses from config in a pooled wrap-content list, lets the player pick a boss to
 * fight, and offers extra fight attempts for purchase. Awake hooks the panel's open event, the
 * wrap content's item events and the AdvanceTrialMgr events, and OnDestroy removes the same
 * handlers. Opening the panel resets the selection, refreshes the attempt labels and sizes the
 * list from the boss config. Each pooled item collected through OnInitItemList or OnAddItem routes
 * its SelectEvent to OnSelect. Manager events only refresh items while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class AdvanceTrialPanel : MonoBehaviour
{
	public UIButton btnHome;
	public UILabel labelBuyCost;
	public UILabel labelLeftTime;
	public UIButton btnBuyTimes;
	public UIWrapContent advanceTrialWrapContent;
	public UIScrollView scrollView;

	/// <summary>
	/// Boss id of the last successful selection, where 0 means none; OnInitAdvanceTrialInfo uses it
	/// to select the same boss again after the trial info is rebuilt.
	/// </summary>
	private int _curSelectBoss = 0;
	private OpenClosePanel _openClosePanel;
	/// <summary>
	/// Pooled item components in the order the wrap content supplied them, so a wrapIndex from
	/// OnUpdateItem indexes straight into this list; every entry has OnSelect attached until
	/// UnInit.
	/// </summary>
	private List<AdvanceTrialItem> _advanceTrialItemList = new List<AdvanceTrialItem>();

	private void Awake()
	{
		if (btnHome == null || labelBuyCost == null || btnBuyTimes == null || labelLeftTime == null
		    || advanceTrialWrapContent == null || scrollView == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("AdvanceTrialPanel component not bind!");
			}
		}

		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		advanceTrialWrapContent.OnInitItemList += OnInitItemList;
		advanceTrialWrapContent.onInitializeItem += OnUpdateItem;
		advanceTrialWrapContent.OnAddItemEvent += OnAddItem;

        AdvanceTrialMgr advanceTrialMgr = GameManager.Instance.AdvanceTrialMgr;
        advanceTrialMgr.InitAdvanceTrialInfoEvent += OnInitAdvanceTrialInfo;
        advanceTrialMgr.UpdateAdvanceTrialInfoEvent += OnUpdateAdvanceTrialInfo;
        advanceTrialMgr.InitAdvanceTrialRankInfoEvent += OnInitAdvanceTrialRankInfo;
        advanceTrialMgr.UpdateAdvanceTrialRankInfoEvent += OnUpdateAdvanceTrialRankInfo;
	    advanceTrialMgr.LeftFightTimesChangedEvent += OnLeftTimesChanged;
		EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
		EventDelegate.Add(btnBuyTimes.onClick, OnBuyTimesClick);
    }

	private void OnDestroy()
	{
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}

		if (advanceTrialWrapContent != null)
		{
			advanceTrialWrapContent.OnInitItemList -= OnInitItemList;
			advanceTrialWrapContent.onInitializeItem -= OnUpdateItem;
			advanceTrialWrapContent.OnAddItemEvent -= OnAddItem;
		}
		
		GameManager gameManager = GameManager.Instance;
		if (gameManager != null)
		{
            gameManager.AdvanceTrialMgr.InitAdvanceTrialInfoEvent -= OnInitAdvanceTrialInfo;
            gameManager.AdvanceTrialMgr.UpdateAdvanceTrialInfoEvent -= OnUpdateAdvanceTrialInfo;
            gameManager.AdvanceTrialMgr.InitAdvanceTrialRankInfoEvent -= OnInitAdvanceTrialRankInfo;
            gameManager.AdvanceTrialMgr.UpdateAdvanceTrialRankInfoEvent -= OnUpdateAdvanceTrialRankInfo;
		    gameManager.AdvanceTrialMgr.LeftFightTimesChangedEvent -= OnLeftTimesChanged;
		}
		
		// Detaches OnSelect from every collected item so pooled items no longer call back into
		// this destroyed panel.
		UnInit();
	}

	private void UnInit()
	{
		for (int i = 0; i < _advanceTrialItemList.Count; i++)
		{
			_advanceTrialItemList[i].SelectEvent -= OnSelect;
		}
	}

    private void OnPanelStartOpen(object param)
    {
		// Clearing the selection on open keeps a later info re-init from selecting the boss chosen
		// during a previous visit.
		_curSelectBoss = 0;
	    UpdateLeftTimes();
	    UpdateAdvanceTrialList();
    }

	private void OnInitItemList()
	{
		// Cleared first so that building the list again does not leave stale or duplicated entries
		// ahead of the new ones.
		_advanceTrialItemList.Clear();
		List<Transform> itemList = advanceTrialWrapContent.ItemList;
		for (int i = 0; i < itemList.Count; i++)
		{
			Transform item = itemList[i];
			 AdvanceTrialItem advanceTrialItem = item.GetComponent<AdvanceTrialItem>();
			 advanceTrialItem.SelectEvent += OnSelect;
			_advanceTrialItemList.Add(advanceTrialItem);
		}
	}

	private void OnAddItem(Transform item)
	{
		AdvanceTrialItem advanceTrialItem = item.GetComponent<AdvanceTrialItem>();
		advanceTrialItem.SelectEvent += OnSelect;
		_advanceTrialItemList.Add(advanceTrialItem);
	}

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
	    // While closed, binding is skipped; OnPanelStartOpen refreshes the list when the panel
	    // opens.
	    if (!_openClosePanel.IsOpened)
	    {
		    return;
	    }

	    List<AdvanceTrialBossConfig> bossConfigList = ConfigManager.Instance.AdvanceTrialBossConfig.ConfigList;
	    // wrapIndex picks the pooled item and realIndex picks the boss config; for example,
	    // realIndex 7 shown in slot 2 initialises item 2 with the Id of the eighth config.
	    _advanceTrialItemList[wrapIndex].Init(bossConfigList[realIndex].Id);
    }

	private void UpdateAdvanceTrialList()
	{
		List<AdvanceTrialBossConfig> bossList = ConfigManager.Instance.AdvanceTrialBossConfig.ConfigList;
		// MaxIndex is the last index, so 10 bosses give 9; when it already matches, assigning it
		// would not change anything, so a forced update is used to rebind every item.
		int offset = bossList.Count;
		if (advanceTrialWrapContent.MaxIndex == offset - 1)
		{
			advanceTrialWrapContent.ForceUpdateItemList();
		}
		else
		{
			advanceTrialWrapContent.MaxIndex = offset - 1;
		}
	}

	private void OnInitAdvanceTrialInfo()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		
		UpdateAdvanceTrialList();

		// Restores the manager's boss selection after its trial info has been initialised again.
		if (_curSelectBoss != 0)
		{
			GameManager.Instance.AdvanceTrialMgr.SelectBoss(_curSelectBoss);
		}
	}

	private void OnUpdateAdvanceTrialInfo(int advanceTrialId)
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		// Only an item whose BossId matches is refreshed; when no collected item holds that boss,
		// FindAdvanceTrialItem returns null and nothing changes.
		int bossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialId);
		AdvanceTrialItem advanceTrialItem = FindAdvanceTrialItem(bossId);
		if (advanceTrialItem != null)
		{
			advanceTrialItem.Init(bossId);
		}
	}

	/// <summary>
	/// Linear search over the collected items that returns the first one whose BossId matches, or
	/// null.
	/// </summary>
	private AdvanceTrialItem FindAdvanceTrialItem(int bossId)
	{
		for (int i = 0; i < _advanceTrialItemList.Count; i++)
		{
			AdvanceTrialItem item = _advanceTrialItemList[i];
			if (item.BossId == bossId)
			{
				return item;
			}
		}

		return null;
	}

	private void OnInitAdvanceTrialRankInfo()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		for (int i = 0; i < _advanceTrialItemList.Count; i++)
		{
			_advanceTrialItemList[i].UpdateTopRankInfo();
		}
	}

	private void OnUpdateAdvanceTrialRankInfo(int advanceTrialId)
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		int bossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialId);
		AdvanceTrialItem advanceTrialItem = FindAdvanceTrialItem(bossId);
		if (advanceTrialItem != null)
		{
			advanceTrialItem.UpdateTopRankInfo();
		}
	}

	private void OnLeftTimesChanged()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		
		UpdateLeftTimes();
	}

	private void UpdateLeftTimes()
	{
		AdvanceTrialMgr advanceTrialMgr = GameManager.Instance.AdvanceTrialMgr;
		int leftTimes = advanceTrialMgr.LeftFightTimes;
		labelLeftTime.text = string.Format(LanUtil.GetLanStr(45), leftTimes);
		// Buying attempts is only possible once no attempts are left: 0 enables the button, while
		// 2 disables it.
		btnBuyTimes.isEnabled = leftTimes == 0;
		labelBuyCost.text = string.Format(LanUtil.GetLanStr(2513), advanceTrialMgr.BuyTimesCost);
	}

	/// <summary>
	/// Checks run in order: unlocked, then not yet passed, then attempts remaining. The first
	/// failure shows its tip and stops. On success the selection is taken from the manager's
	/// CurBossId, and the battle panel opens with this panel passed along.
	/// </summary>
	private void OnSelect(int bossId)
	{
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		AdvanceTrialMgr advanceTrialMgr = GameManager.Instance.AdvanceTrialMgr;
		if (!advanceTrialMgr.IsBossUnLocked(bossId))
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(105514));
			return;
		}

		if (advanceTrialMgr.IsBossPassed(bossId))
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(105515));
			return;
		}
		
		if (advanceTrialMgr.LeftFightTimes <= 0)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(2506));
			return;
		}
		
		bool success = advanceTrialMgr.SelectBoss(bossId);
		if (success)
		{
			_curSelectBoss = advanceTrialMgr.CurBossId;
			Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
		}
	}
	
	private void OnBuyTimesClick()
	{
		AddAdvanceTrialTimes(true);
	}
	
	/// <summary>
	/// With purchases left, it asks for confirmation, showing the cost and the remaining purchase
	/// count; otherwise it only shows a tip.
	/// </summary>
	private void AddAdvanceTrialTimes(bool showPromoteVip)
	{
		GameManager gameManager = GameManager.Instance;
		AdvanceTrialMgr advanceTrialMgr = gameManager.AdvanceTrialMgr;
		int leftAddAdvanceDungeonTimes = advanceTrialMgr.LeftBuyTimes;
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		if (leftAddAdvanceDungeonTimes > 0)
		{
			int cost = advanceTrialMgr.BuyTimesCost;
			alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(105516), cost, leftAddAdvanceDungeonTimes), OnAddMemoryRoadTimesCallBack);
		}
		else
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(105517));
		}
	}
	
	/// <summary>
	/// A "no" answer does nothing. After "yes", only the NotEnoughSoul result gets UI here, which
	/// is a recharge notice.
	/// </summary>
	private void OnAddMemoryRoadTimesCallBack(bool yesOrNo)
	{
		if (!yesOrNo)
		{
			return;
		}

		GameManager gameManager = GameManager.Instance;
		AdvanceTrialMgr advanceTrialMgr = gameManager.AdvanceTrialMgr;
		BuyAdvanceTrialTimesResult result = advanceTrialMgr.BuyAdvanceTrialTimes();
		if (result == BuyAdvanceTrialTimesResult.NotEnoughSoul)
		{
			Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
		}
	}

    /// <summary>
    /// Closing goes through MainSceneUIManager and is skipped when no instance exists.
    /// </summary>
    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIManager = MainSceneUIManager.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.AdvanceTrialPanel);
        }
    }
}

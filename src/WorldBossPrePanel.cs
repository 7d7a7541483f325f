/*
 * Pre-battle screen for the world boss event. It shows the open or fight countdown, the event time
 * text, the last-hit reward and a scrolling list of rank reward tiers, and it routes the shop,
 * join, rank-list and home buttons. Manager events drive refreshes, but each of these handlers
 * does nothing while the panel is closed, and opening the panel triggers a full refresh. The wrap
 * content recycles a fixed set of row objects, and _rewardSList mirrors them so each row can be
 * filled by its wrap index.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldBossPrePanel : MonoBehaviour {

	public UIButton         btnShop;
	public UIButton 		btnJoin;
	public UIButton 		btnHome;
	public UIButton			btnRankList;
	public UILabel 			labelOpenCountDown;
	public UILabel	        labelOpenDuration;
	public UIWrapContent	RankWrapContent;
	public WorldBossRewardItemSingle lastReward;
	public WorldBossSettlementPanel settlementPanel;
	public OpenClosePanel	_rankListPanel;
	OpenClosePanel          _openClosePanel;
	/// <summary>
	/// Reward row components in the same order as RankWrapContent.ItemList, indexed by wrap index.
	/// </summary>
	List<WorldBossRewardItemSingle> _rewardSList = new List<WorldBossRewardItemSingle>();
	
	void Awake()
	{
		// Missing bindings are only logged; setup carries on regardless.
		if(btnShop == null || btnJoin == null || btnHome == null || labelOpenCountDown == null || labelOpenDuration == null || RankWrapContent == null || settlementPanel == null)
		{
			if(Global.DEBUG)
			{
				UnityEngine.Debug.LogError("WorldBossPrePanel component not bind!");
			}
		}

		EventDelegate.Add( btnHome.onClick, new EventDelegate.Callback( OnOpenMainPanel ) );
		EventDelegate.Add( btnJoin.onClick, new EventDelegate.Callback( OnJoin ) );
		EventDelegate.Add( btnShop.onClick, new EventDelegate.Callback( OnOpenShop ) );
		EventDelegate.Add( btnRankList.onClick, new EventDelegate.Callback( OnOpenRankPanel ) );
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
		// When this panel starts closing, the rank list panel is closed too.
		_openClosePanel.OnCloseStartEvent += OnRankListPanelClose;
		
		var mgr = GameManager.Instance.WorlBossMgr;
		mgr.TickEvent += OnTick;
		mgr.PrepareBattleEvent += OnPrepareBattle;
		mgr.RankInfoChangedEvent += RankInfoFlush;
		mgr.InitEvent += RankInfoFlush;
		
		RankWrapContent.onInitializeItem += OnInitRankInfoItem;
		RankWrapContent.OnInitItemList += OnInitRankInfoList;
		RankWrapContent.OnAddItemEvent += OnAddRankInfo;

	}

	void OnDestroy()
	{
		if (_openClosePanel != null)
        {
        	_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
			_openClosePanel.OnCloseStartEvent -= OnRankListPanelClose;
		}
		var gm = GameManager.Instance;
		if (gm != null)
		{
			var mgr = gm.WorlBossMgr;
			mgr.TickEvent -= OnTick;
			mgr.PrepareBattleEvent -= OnPrepareBattle;
			mgr.RankInfoChangedEvent -= RankInfoFlush;
			mgr.InitEvent -= RankInfoFlush;
		}
		if(RankWrapContent!=null)
		{
			RankWrapContent.onInitializeItem -= OnInitRankInfoItem;
			RankWrapContent.OnInitItemList -= OnInitRankInfoList;
			RankWrapContent.OnAddItemEvent -= OnAddRankInfo;
		}
	}

	void OnAddRankInfo(Transform arg1)
	{
		WorldBossRewardItemSingle item = arg1.GetComponent<WorldBossRewardItemSingle>();
		_rewardSList.Add(item);
	}

	/// <summary>
	/// Rebuilds the row list from scratch when the wrap content recreates its items; OnAddRankInfo
	/// appends rows added later.
	/// </summary>
	void OnInitRankInfoList ()
	{
		_rewardSList.Clear();
		List<Transform> iemlist = RankWrapContent.ItemList;
		for(int i = 0;i < iemlist.Count; i++)
		{
			Transform t = iemlist[i];
			WorldBossRewardItemSingle item = t.GetComponent<WorldBossRewardItemSingle>();
			_rewardSList.Add(item);
		}
	}

	/// <summary>
	/// wrapIndex selects the recycled row and realIndex selects the reward tier shown in it.
	/// </summary>
	void OnInitRankInfoItem(GameObject go, int wrapIndex, int realIndex)
	{
		if(_openClosePanel.IsOpened) // 界面不显示的情况下，不显示内容，wrapContent没有内容的td会隐藏
		{
			var rewardList = GameManager.Instance.WorlBossMgr.SystemRewardList;
			_rewardSList[wrapIndex].SetItemRewardInfo(rewardList[realIndex]);
		}
	}

	void RankInfoFlush()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		
		var mgr = GameManager.Instance.WorlBossMgr;
		var rewardList = mgr.SystemRewardList;

		if(rewardList.Count == 0 && Global.LOG)
		{
			UnityEngine.Debug.Log("WorldBossPrePanel systemrewardList is zero!");
		}
		if(mgr.LastAttackReward != null)
		{
			lastReward.SetItemRewardInfo(mgr.LastAttackReward);
		}
		// If the row count is unchanged, the rows are forced to redraw; otherwise a new MaxIndex
		// is assigned. An empty list gives MaxIndex -1.
		if(RankWrapContent.MaxIndex == rewardList.Count - 1)
		{
			RankWrapContent.ForceUpdateItemList ();

		} else {
			RankWrapContent.MaxIndex = rewardList.Count - 1;
		}
		UpdateOpenCountDown();
	}
	
	void OnPanelOpenStart(object param)
	{
		Init ();
	}

	void Init()
	{
		UpdateOpenCountDown();
		RankInfoFlush ();
	}
	
	void OnTick()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		UpdateOpenCountDown();
	}
	
	/// <summary>
	/// A positive OpenLeftTime shows the time until opening, using TimeToString6 below 3600 seconds
	/// and TimeToString2 from there up, so 5400 uses TimeToString2. Exactly -1 shows fixed text.
	/// Zero or any other negative value shows the remaining fight time instead.
	/// </summary>
	void UpdateOpenCountDown()
	{
		var mgr = GameManager.Instance.WorlBossMgr;
		string timeStr = string.Empty;
		if (mgr.OpenLeftTime > 0)
		{
			if (mgr.OpenLeftTime < 3600f)
			{
				timeStr = mgr.OpenLeftTime.TimeToString6();						
			}
			else
			{
				timeStr = mgr.OpenLeftTime.TimeToString2();
			}
			labelOpenCountDown.text = string.Format(LanUtil.GetLanStr(101191) + "{0}", timeStr);
		}
		else if (mgr.OpenLeftTime == -1)
		{
			labelOpenCountDown.text = LanUtil.GetLanStr(101220);
		}
		else
		{
			timeStr = mgr.FightLeftTime.TimeToString6();
			labelOpenCountDown.text = string.Format(LanUtil.GetLanStr(101192) + "{0}",timeStr );
		}
		labelOpenDuration.text = mgr.Info.timeText;
	}	
	
	void OnJoin()
	{
		var mgr = GameManager.Instance.WorlBossMgr;
		// Each blocking result shows its own tip; any other result prepares the battle.
		var result = mgr.CanEnterBattle();
		if (result == WorldBossMgr.BattleResult.InvalidTime)
		{
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101190), null);	
		}
		else if(result == WorldBossMgr.BattleResult.NoCharacter)
		{
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101193), null);	
		}
		else if(result == WorldBossMgr.BattleResult.TimeNotEnough)
		{
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101227), null);	
		}
		else if(result == WorldBossMgr.BattleResult.NoTimes)
		{
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(101232), null);	
		}
		else
		{
			mgr.PrepareBattle();
		}
	}
	
	void OnPrepareBattle()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		// This panel is passed along when the battle panel opens, and then it closes itself.
		UIManager.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
		_openClosePanel.Close(false);
	}

	void OnOpenShop()
	{
		UIManager.Instance.OpenPanel(PanelType.WorldBossShopPanel, false, ShopType.WorldBossShop, _openClosePanel);
	}
	
	void OnOpenRankPanel()
	{
		_rankListPanel.Open(false, null, null);
	}
	
	void OnRankListPanelClose()
	{
		_rankListPanel.ClosePanel();
	}
	
	void OnOpenMainPanel()
	{
		var mainUiMgr = MainSceneUIManager.Instance;
		if (mainUiMgr != null )
		{
			// Home closes this panel through the main scene UI manager, if one exists.
			mainUiMgr.ClosePanel(PanelType.WorldBossPrePanel);
		}
	}
}

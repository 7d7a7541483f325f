/*
 * Drives the bathing screen for the spring in HotSpringMgr.CurSpringId. It shows the ticket or
 * soul cost, the current lucky combination's characters and rewards, the replay count and cost,
 * and the ten-bath button, and its buttons call HotSpringMgr to bathe once, bathe ten times or
 * refresh the combination. OnOpenStart does a full refresh, while the HotSpringMgr and player
 * event handlers refresh parts of it only while the panel is opened. A bath that reaches the lucky
 * combination is remembered; once the panel finishes opening, that plays the reward callbacks and
 * opens the reward panel after a delay.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SpaLuckyPanel : MonoBehaviour 
{
	public UIGrid roleGrid;
	public UIGrid rewardGrid;
	public UIButton btnEnterSpa;
	public UISprite normalTicket;
	public UISprite specialTicket;
	public UISprite soulIcon;
	public UILabel labSpaName;
	public UILabel labTicketsNum;
	public UILabel labTicketsCostNum;
	public UILabel labRewardDes;
	public UISprite getRewardDes;
	public UIButton btnAddTicket;
	public UISprite normalIco;
	public UISprite specialIco;
	public UILabel labLuckyTimes;
	public UIButton btnPlayAgain;
	public UILabel labPlayAgainCost;
	public UIButton btnTenBath;
	
	/// <summary>
	/// Seconds, on unscaled time, between the lucky-combination callbacks and the reward panel
	/// opening.
	/// </summary>
	public float effectDelay = 1;
	/// <summary>
	/// Callbacks run by OnOpenFinished when the last bath reached the lucky combination.
	/// </summary>
	public List<EventDelegate> getLuckyReward = new List<EventDelegate>();
	
	/// <summary>
	/// The first head and icon found under the grids act as templates that are cloned when a
	/// combination needs more slots than exist.
	/// </summary>
	SpaCharacterHead _templateHead;
	List<SpaCharacterHead> _roleHeadList;
	ItemIconInfo _templateIcon;
	List<ItemIconInfo> _rewardIcons;
	OpenClosePanel _openClosePanel;
	OpenClosePanel _rewardOpenClose;
	
	/// <summary>
	/// Set by OnTakingBathSuccess, read by OnOpenFinished and cleared by OnRewardPanelClose.
	/// </summary>
	bool _isReachLuckyCombination;
	/// <summary>
	/// Set by UpdateSpaTickets when the player holds no tickets and may pay soul instead; it makes
	/// the enter button ask for confirmation.
	/// </summary>
	bool _isUseSoulForSpa;
	
	/// <summary>
	/// The pending delayed OpenRewardPanel call, if any.
	/// </summary>
	TimerEvent _timerEvent;
	
	void Start()
	{
		if(null == roleGrid
		   || null == rewardGrid
		   || null == btnEnterSpa
		   || null == normalTicket
		   || null == specialTicket
		   || null == labSpaName
		   || null == labTicketsNum
		   || null == labRewardDes
		   || null == getRewardDes
		   || null == btnAddTicket
		   || null == normalIco
		   || null == specialIco
		   || null == labTicketsCostNum
		   || null == soulIcon
		   || null == labLuckyTimes
		   || null == btnAddTicket
		   || null == labPlayAgainCost
		   || null == btnTenBath)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("SpaLuckyPanel component not bind!");
			}
		}
		
		// Each grid must contain at least one child of its type, since element 0 is taken as the
		// template.
		_rewardIcons = new List<ItemIconInfo>();
		rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewardIcons);
		_templateIcon = _rewardIcons[0];
		
		_roleHeadList = new List<SpaCharacterHead>();
		roleGrid.GetComponentsInChildren<SpaCharacterHead>(_roleHeadList);
		_templateHead = _roleHeadList[0];		
	
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;
		_openClosePanel.OnOpenFinishedEvent += OnOpenFinished;		
		
		EventDelegate.Add(btnEnterSpa.onClick,new EventDelegate.Callback(OnEnterSpaClick));
		EventDelegate.Add(btnAddTicket.onClick,new EventDelegate.Callback(OnAddTicket));
		EventDelegate.Add(btnPlayAgain.onClick,new EventDelegate.Callback(OnPlayAgain));
		EventDelegate.Add(btnTenBath.onClick,new EventDelegate.Callback(OnTenBath));
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		gameMgr.HotSpringMgr.OnLuckyCombinationChangedEvent += OnSpaLuckyCombinationChanged;
		gameMgr.HotSpringMgr.OnTakingBathSuccessEvent += OnTakingBathSuccess;
		gameMgr.HotSpringMgr.OnMaxPlaySpringCombinationTimesChangedEvent += OnMaxPlaySpringCombinationTimesChanged;
		gameMgr.HotSpringMgr.CanCostSoulForTakeBathStateChangedEvent += OnCanCostSoulForTakeBathStateChanged;
		gameMgr.HotSpringMgr.CanTakeTenBathStateChangedEvent += OnCanTakeTenBathStateChanged;
		gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
	}
		
	/// <summary>
	/// Fetched from UIManager on first use, which is also when OnRewardPanelClose is attached to
	/// it. OnDestroy detaches it only if this has happened.
	/// </summary>
	OpenClosePanel RewardOpenClose
	{
		get
		{
			if(null == _rewardOpenClose)
			{
				_rewardOpenClose = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
				_rewardOpenClose.OnOpenFinishedEvent += OnRewardPanelClose;
			}
			return _rewardOpenClose;
		}
	}
	
	void OnDestroy()
	{
		if(null != _openClosePanel)
		{
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;
		  	_openClosePanel.OnOpenFinishedEvent -= OnOpenFinished;
		}
		
		if(null != _rewardOpenClose)
		{
			_rewardOpenClose.OnOpenFinishedEvent -= OnRewardPanelClose;
		}
		
		// Unsubscribes only while the GameManager instance is still available.
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if(null != gameMgr)
		{
			gameMgr.HotSpringMgr.OnLuckyCombinationChangedEvent -= OnSpaLuckyCombinationChanged;
			gameMgr.HotSpringMgr.OnTakingBathSuccessEvent -= OnTakingBathSuccess;
			gameMgr.HotSpringMgr.OnMaxPlaySpringCombinationTimesChangedEvent -= OnMaxPlaySpringCombinationTimesChanged;
			gameMgr.HotSpringMgr.CanCostSoulForTakeBathStateChangedEvent -= OnCanCostSoulForTakeBathStateChanged;
			gameMgr.HotSpringMgr.CanTakeTenBathStateChangedEvent -= OnCanTakeTenBathStateChanged;
			gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
		}
		
		if(null != _timerEvent)
		{
			_timerEvent.Cancel();
			_timerEvent = null;
		}
	}
	
	void OnOpenFinished()
	{
		if(!_isReachLuckyCombination)
		{
			return ;
		}
		
		EventDelegate.Execute(getLuckyReward);
		// Any earlier pending timer is cancelled, so only one OpenRewardPanel call is queued.
		if(null != _timerEvent)
		{
			_timerEvent.Cancel();
			_timerEvent = null;
		}
		_timerEvent = Singleton<TimerEventMgr>.Instance.Add(effectDelay,OpenRewardPanel,TimeType.Unscaled);
		// The input mask stays open until OpenRewardPanel closes it after the delay.
		Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel,false);
	}
	
#region button click

	void OnEnterSpaClick()
	{
		// In soul mode, the VipCost is shown in a yes/no prompt and EnterSpa runs only on yes.
		if(_isUseSoulForSpa)
		{
			int cost = HotSpringMgr.GetSpringSetting().VipCost;
			Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(4016),cost),EnterSpaComfirm);
		}
		else
		{
			EnterSpa();
		}
	}
	
	void EnterSpaComfirm(bool yesOrNo)
	{
		if(!yesOrNo)
		{
			return;
		}
		
		EnterSpa();
	}
	
	void EnterSpa()
	{
		// Results other than these two show no message here.
		HotSpringMgr.TakeBathResult result = Singleton<GameManager>.Instance.HotSpringMgr.EnterSpring(HotSpringMgr.TakeBathMode.Normal);
		if(result == HotSpringMgr.TakeBathResult.NotEnoughTickets)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4006));
		}
		else if(result == HotSpringMgr.TakeBathResult.NotEnoughSoul)
		{
			Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
		}
	}
	
	void OnPlayAgain()
	{
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		// The replay cost comes from the current spring's combination state and must be confirmed
		// before ReqRefreshLuckyCombination is called.
		int cost =springMgr.GetSpringCombinationState(springMgr.CurSpringId).ReplayCost;
		Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(4018),cost),PlayAgainConfirm);
	}
	
	void PlayAgainConfirm(bool yesOrNo)
	{
		if(!yesOrNo)
		{
			return ;
		}
		
		HotSpringMgr.RefreshSpringCombinationResult result = Singleton<GameManager>.Instance.HotSpringMgr.ReqRefreshLuckyCombination();
		if(result == HotSpringMgr.RefreshSpringCombinationResult.SoulNotEnough)
		{
			Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
		}
	}
	
	void OnAddTicket()
	{
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		int springId = springMgr.CurSpringId;
		SpringConfig springConfig = Singleton<ConfigManager>.Instance.SpringConfig.GetConfigById(springId);
		// Opens the detail tips for the current spring's ticket item.
		ItemIconInfo.ShowTipsPanel(ItemTipsType.DetailTips,springConfig.Ticket,0);
	}
	
	void OpenRewardPanel()
	{
		// The timer has already fired, so its reference is released first.
		Singleton<TimerEventMgr>.Instance.Cancel(_timerEvent);
		_timerEvent = null;

		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		SpringCombination combination = springMgr.GetSpringCombinationState(springMgr.CurSpringId).Info;
		// Rewards are filled only when a combination exists and the reward panel opens. The input
		// mask below is closed in either case.
		if(combination != null
		   && Singleton<UIManager>.Instance.OpenPanel(PanelType.RewardPanel,false))
		{
			List<RewardItem> rewardList = HotSpringMgr.GetSpringCombinationConfig(combination.CombinationId).GetRewardList();
			RewardPanel rewardPanel = RewardOpenClose.GetComponent<RewardPanel>();
			rewardPanel.UpdateReward(rewardList);
		}
		
		Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel,false);
	}
	
	void OnTenBath()
	{
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		int springId = springMgr.CurSpringId;
		// With enough tickets, the ten-bath starts at once. Otherwise the shortfall is either
		// offered for soul, with a confirmation, or only reported.
		bool hasEnoughTickets = springMgr.HasEnoughTicketsForBath(springId,HotSpringMgr.TakeBathMode.Ten);
		if(!hasEnoughTickets)
		{
			int lackTickets = springMgr.GetLackTicketsForBath(springId,HotSpringMgr.TakeBathMode.Ten);
			if(springMgr.CanCostSoulForTakingBath)
			{
				int cost = springMgr.GetSoulForBath(springId,HotSpringMgr.TakeBathMode.Ten);
				string strTip = string.Format(LanUtil.GetLanStr(4019),lackTickets,cost);
				alertMgr.OpenYesOrNoPanel(strTip,OnCostSoulToTenBathCallBack,LanUtil.GetLanStr(2109),LanUtil.GetLanStr(2110),true);
			}
			else
			{
				alertMgr.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4020),lackTickets));
			}
		}
		else
		{
			springMgr.EnterSpring(HotSpringMgr.TakeBathMode.Ten);
		}
	}

#endregion
	
	void OnCostSoulToTenBathCallBack(bool yesOrNo)
	{
		if(!yesOrNo)
		{
			return;
		}
		
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		// Soul is checked when the player confirms, not when the prompt was opened.
		bool hasEnoughSoul = springMgr.HasEnoughSoulForBath(springMgr.CurSpringId,HotSpringMgr.TakeBathMode.Ten);
		if(!hasEnoughSoul)
		{
			Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
		}
		else
		{
			springMgr.EnterSpring(HotSpringMgr.TakeBathMode.Ten);
		}
	}
	
	void OnTakingBathSuccess(bool isReachLuckyCombination)
	{
		// Only stored here; the reward sequence runs when the panel next finishes opening.
		_isReachLuckyCombination = isReachLuckyCombination;
	}
	
	void OnMaxPlaySpringCombinationTimesChanged()
	{
		// While closed, these updates are skipped, because OnOpenStart refreshes everything on the
		// next opening.
		if(!_openClosePanel.IsOpened)
		{
			return;
		}
		UpdateSpaLuckyInfo();
	}
	
	void OnRewardPanelClose()
	{
		if(!_openClosePanel.IsOpened)
		{
			return;
		}
		// Clearing the flag keeps the reward sequence from repeating on the next opening.
		_isReachLuckyCombination = false;
		UpdateSpaLuckyInfo();
	}
	
	void OnSpaLuckyCombinationChanged() 
	{
		if(!_openClosePanel.IsOpened)
		{
			return;
		}
		SetRoleAndRewardsInfo();
		UpdateSpaLuckyInfo();
	}
	
	void OnOpenStart(object param)
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		HotSpringMgr springMgr = gameMgr.HotSpringMgr;
		int springId = springMgr.CurSpringId;
		// Spring id 1 uses the normal ticket art and name, and any other id uses the special ones.
		// The soul icon starts hidden, and UpdateSpaTickets decides whether to show it.
		bool isNormalSpa = springId == 1;
		
		normalTicket.gameObject.SetActive(isNormalSpa);
		specialTicket.gameObject.SetActive(!isNormalSpa);
		normalIco.gameObject.SetActive(isNormalSpa);
		specialIco.gameObject.SetActive(!isNormalSpa);
		soulIcon.gameObject.SetActive(false);
		
		labSpaName.text = isNormalSpa? LanUtil.GetLanStr(4008) : LanUtil.GetLanStr(4009);
		UpdateSpaTickets();
		SetRoleAndRewardsInfo();
		UpdateSpaLuckyInfo();
		UpdateTenBathBtnState();
	}
	
	void OnCanTakeTenBathStateChanged()
	{
		if(!_openClosePanel.IsOpened)
		{
			return;
		}
		
		UpdateTenBathBtnState();
	}
	
	void UpdateTenBathBtnState()
	{
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		btnTenBath.gameObject.SetActive(springMgr.CanTakeTenBath);
	}
	
	void OnCanCostSoulForTakeBathStateChanged()
	{
		if(!_openClosePanel.IsOpened)
		{
			return;
		}
		UpdateSpaTickets();
	}
	
	void UpdateSpaTickets()
	{
		// Reset first, so soul mode holds only when this call sets it again.
		_isUseSoulForSpa = false;
		GameManager gameMgr = Singleton<GameManager>.Instance;
		HotSpringMgr springMgr = gameMgr.HotSpringMgr;
		int ticketsCount = (springMgr.GetTicketsCount(springMgr.CurSpringId));
		bool hasTickets = ticketsCount > 0;
		// The held-ticket count is drawn in the locked color when it is zero.
		Color tiKetsColor = hasTickets? Color.white : Global.LOCKED_COLOR;
		labTicketsNum.text = string.Format(LanUtil.GetLanStr(2004),ticketsCount);
		labTicketsNum.color = tiKetsColor;
		
		
		// For example, 3 tickets give a cost of 1 with white labels. With 0 tickets, soul allowed,
		// a VipCost of 20 and 15 soul, the ticket icons are swapped for the soul icon, 20 is shown
		// in the locked color and soul mode is turned on.
		int ticketsCost = 1;
		if(!hasTickets)
		{
			bool canCostSoul = springMgr.CanCostSoulForTakingBath;
			if(canCostSoul)
			{
				normalTicket.gameObject.SetActive(false);
				specialTicket.gameObject.SetActive(false);
				soulIcon.gameObject.SetActive(true);
				ticketsCost = HotSpringMgr.GetSpringSetting().VipCost;
				hasTickets = gameMgr.MainPlayer.PlayerInfo.Soul >= ticketsCost;
				_isUseSoulForSpa = true;
			}
		}
		tiKetsColor = hasTickets? Color.white : Global.LOCKED_COLOR;
		labTicketsCostNum.color = tiKetsColor;
		labTicketsCostNum.text = string.Format(LanUtil.GetLanStr(2004),ticketsCost);
	}
	
	void UpdateSpaLuckyInfo()
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		HotSpringMgr springMgr = gameMgr.HotSpringMgr;
		HotSpringMgr.SpringCombinationState combinationState = springMgr.GetSpringCombinationState(springMgr.CurSpringId);
		int leftTimes = combinationState.LeftTimes;
		int maxTimes = springMgr.MaxPlaySpringCombinationTimes;
		bool isNormalTemple = springMgr.CurSpringId == 1;
		string strTips = isNormalTemple ? LanUtil.GetLanStr(4017) : LanUtil.GetLanStr(4015);
		
		labLuckyTimes.text = string.Format(strTips,leftTimes,maxTimes);
		labPlayAgainCost.text = string.Format(LanUtil.GetLanStr(2306),combinationState.ReplayCost);
		UpdateLablePlayAgainCostColor(combinationState.ReplayCost);
		bool isReachLuckyCombination = springMgr.IsReachLuckyCombination(springMgr.CurSpringId);
		// For example, with 2 of 3 replays left and the lucky combination reached, the play-again
		// button shows. With 0 left, or a maximum of 1, getRewardDes shows instead. Without the
		// lucky combination, only labRewardDes is shown.
		bool canPlayAgain = leftTimes > 0 && maxTimes > 1;
		if(isReachLuckyCombination)
		{
			btnPlayAgain.gameObject.SetActive(canPlayAgain);
			getRewardDes.gameObject.SetActive(!canPlayAgain);
			labRewardDes.gameObject.SetActive(false);
		}
		else
		{
			btnPlayAgain.gameObject.SetActive(false);
			getRewardDes.gameObject.SetActive(false);
			labRewardDes.gameObject.SetActive(true);
		}
	}
	
	void OnPlayerAttributeChanged (PlayerAttributeType type, int changeValue) 
	{
		// Only soul changes matter, because both cost labels compare against the soul balance.
		if(!_openClosePanel.IsOpened
		 || type != PlayerAttributeType.Soul)
		{
			return;
		}	
		
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		var combinationState = springMgr.GetSpringCombinationState(springMgr.CurSpringId);
		UpdateLablePlayAgainCostColor(combinationState.ReplayCost);
		UpdateLabTicketsCostNumColor();
	}
	
	/// <summary>
	/// Uses the locked color when the soul balance is below the given cost.
	/// </summary>
	void UpdateLablePlayAgainCostColor(int cost)
	{
		GameManager gameMgr = Singleton<GameManager>.Instance;
		bool hasEnoughSoul = gameMgr.MainPlayer.PlayerInfo.Soul >= cost;
		labPlayAgainCost.color = hasEnoughSoul? Color.white:Global.LOCKED_COLOR;
	}
	
	void UpdateLabTicketsCostNumColor()
	{
		// Has effect only in soul mode; otherwise the cost label keeps the color set by
		// UpdateSpaTickets.
		if(!_isUseSoulForSpa)
		{
			return;
		}
		int cost =  HotSpringMgr.GetSpringSetting().VipCost;
		GameManager gameMgr = Singleton<GameManager>.Instance;
		bool hasEnoughSoul = gameMgr.MainPlayer.PlayerInfo.Soul >= cost;
		labTicketsCostNum.color = hasEnoughSoul? Color.white:Global.LOCKED_COLOR;
	}
	
	/// <summary>
	/// Characters first, then rewards; both read the current spring's combination.
	/// </summary>
	void SetRoleAndRewardsInfo()
	{
		SetRole();
		SetRewardsInfo();
	}

	/// <summary>
	/// Icon i shows reward i. Missing icons are cloned from the template and kept in the list, and
	/// leftover icons are hidden. For example, 6 rewards and 4 icons add 2 clones, while 2 rewards
	/// and 4 icons hide icons 2 and 3.
	/// </summary>
	void SetRewardsInfo()
	{
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		SpringCombination combination = springMgr.GetSpringCombinationState(springMgr.CurSpringId).Info;
		SpringCombinationConfig combinationConfig = HotSpringMgr.GetSpringCombinationConfig(combination.CombinationId);
		List<RewardItem> rewardList = combinationConfig.GetRewardList();
		int lenth = rewardList.Count;
		int i=0;
		for(;i<lenth;i++)
		{
			RewardItem rewardItem = rewardList[i];
			ItemIconInfo item;
			if(i<_rewardIcons.Count)
			{
				item = _rewardIcons[i];
			}
			else
			{
				Transform t = _templateIcon.transform;
				// The clone takes the template's world position and rotation, then copies its
				// parent and local scale so it sits in the same grid.
				item = Object.Instantiate(_templateIcon,t.position,t.rotation) as ItemIconInfo;
				item.transform.parent = t.parent;
				item.transform.localScale = t.localScale;
				_rewardIcons.Add(item);
			}
			item.SetItem(rewardItem.itemId,rewardItem.itemCount);
			item.gameObject.SetActive(true);
		}
		
		lenth = _rewardIcons.Count;
		for(;i<lenth;i++)
		{
			_rewardIcons[i].gameObject.SetActive(false);
		}
		
		// Re-lays out the grid after icons were reused, added or hidden.
		rewardGrid.Reposition();
	}
	
	/// <summary>
	/// Applies the same reuse, clone and hide pattern as SetRewardsInfo to the character ids of the
	/// current combination.
	/// </summary>
	void SetRole()
	{
		HotSpringMgr springMgr = Singleton<GameManager>.Instance.HotSpringMgr;
		SpringCombination combination = springMgr.GetSpringCombinationState(springMgr.CurSpringId).Info;
		SpringCombinationConfig combinationConfig = HotSpringMgr.GetSpringCombinationConfig(combination.CombinationId);
		int[] rolesId = combinationConfig.Characters;
		int roleCount = rolesId.Length;
		SpaCharacterHead roleHead = null;
		int i=0;
		for(;i<roleCount;i++)
		{
			int id = rolesId[i];
			if(i<_roleHeadList.Count)
			{
				roleHead = _roleHeadList[i];
			}
			else
			{
				Transform t = _templateHead.transform;
				roleHead = Object.Instantiate(_templateHead,t.position,t.rotation) as SpaCharacterHead;
				roleHead.transform.parent = t.parent;
				roleHead.transform.localScale = t.localScale;
				_roleHeadList.Add(roleHead);				
			}
			roleHead.UpdateHead(id);
			roleHead.gameObject.SetActive(true);
		}
		
		// The count now covers every head, including clones, so heads beyond the combination's
		// characters are hidden.
		roleCount = _roleHeadList.Count;
		for(;i<roleCount;i++)
		{
			_roleHeadList[i].gameObject.SetActive(false);
		}
		
		roleGrid.Reposition();
	}
}

/*
 * Runs the arena main panel. When its OpenClosePanel starts opening, it enters the arena through
 * ArenaMgr and fills in the player's own rank and fight info, up to three opponent slots, the
 * settlement countdown and the win-count treasure bar; when it starts closing, it exits the arena.
 * Most ArenaMgr and player handlers return early unless the panel is opened, so data that changes
 * while the panel is closed is reloaded on the next open. Clicking an opponent head asks ArenaMgr
 * whether a battle may start, then either selects that opponent or shows a tip or a purchase
 * prompt. A confirmed selection comes back as an event that opens the battle-preparation panel.
 * One shared button either buys more fights or clears the cooldown, and its price is colored by
 * whether the player's Soul covers it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

[RequireComponent(typeof(OpenClosePanel))]
public class ArenaPanel : MonoBehaviour	
{	
	/// <summary>
	/// Exactly three slots are expected, because Start stops all setup otherwise; slots with no
	/// matching opponent entry are hidden on refresh.
	/// </summary>
	public List<ArenaOpponent> oppents;	
	public UILabel selfRank;
	public UILabel selfBestRank;	
	public UILabel selfAbility;
	/// <summary>
	/// Shows either the add-fight-count cost or the clear-cooldown cost, whichever
	/// UpdateOnceCleanCdLabel picks for the current fight count.
	/// </summary>
	public UILabel onceCleanCd;						//一次性清除CD的元宝
	public UILabel chanceOfAll;						
	public UIButton cleanCdButton;			
	public GameObject cdShow;							//显示的CD时间
	public UILabel cdLabel;								
	public UISprite soulIcon;							//元宝的脸
	/// <summary>
	/// Caption of cleanCdButton, switched between the add-count text and the clear-cooldown text by
	/// SetCleanCdButtonState.
	/// </summary>
	public UILabel submitButtonName;	
	public UILabel rankRewardSoulLabel;
	public UILabel rankRewardArenaPointLabel;
	public UILabel arenaSettleCountDownLabel;
	public UISprite treasureBox;
	public UILabel treasureRatioLabel;
	public UIButton treasureBtn;


	private OpenClosePanel _openClosePanel;
	// Use this for initialization
	void Start () 
	{
		// If any binding is missing or there are not exactly three opponent slots, setup stops
		// before any event is subscribed and _openClosePanel stays unset, so the panel then reacts
		// to neither opening nor ArenaMgr events.
		if(oppents.Count != 3
			        || selfRank == null
			        || selfAbility == null
			        || onceCleanCd == null
					|| chanceOfAll == null 
					|| cleanCdButton == null
					|| soulIcon == null
					|| submitButtonName == null
					|| selfBestRank == null
					|| rankRewardSoulLabel == null
					|| rankRewardArenaPointLabel == null
					|| arenaSettleCountDownLabel == null
					|| treasureBox == null 
					|| treasureRatioLabel == null 
					|| treasureBtn == null )
		{
			if(Global.DEBUG)
				Debug.LogWarning("ArenaPanel init miss!");
			return ;
		}
		
		// RequireComponent guarantees this component is present on the same GameObject.
		_openClosePanel = GetComponent<OpenClosePanel>();	
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		_openClosePanel.OnCloseStartEvent += OnPanelStartClose;
		
		GameManager gameManager = GameManager.Instance;
		ArenaMgr arenaMgr = gameManager.ArenaMgr;
		// These events can fire while the panel is hidden; the handlers that rely on panel state
		// check IsOpened themselves.
		arenaMgr.OnArenaInfoChangedEvent += OnRefreshArenaPanel;
		arenaMgr.OnArenaCdUpdateEvent += OnUpdateFightCd;
		arenaMgr.OnFightCharacterChangedEvent += OnFightCharacterChanged;
		arenaMgr.OnCurOpponentChangedEvent += OnCurOpponentChanged; 
		arenaMgr.OnArenaSettleTickEvent += OnArenaSettleTick;
		arenaMgr.OnWinTimesChangedEvent += OnWinTimesChanged;
		arenaMgr.OnArenaRewardEvent += OnArenaReward;
		arenaMgr.OnAddTimesDiscountChangedEvent += OnAddTimesDiscountChanged;
		gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
		gameManager.ErrorMgr.OnErrorEvent += OnSystemError;
		
		EventDelegate.Add(treasureBtn.onClick, OnTreasureClick);
		
		
		// Wires each opponent slot's head click to OnOpponetHeadButtonClick.
		InitOppentList();
	}
	
	/// <summary>
	/// The GameManager can already be gone during teardown, and then unsubscription is skipped
	/// entirely.
	/// </summary>
	void OnDestroy()
	{
		GameManager gameManager = GameManager.Instance;
		if(gameManager == null)
			return ;
		ArenaMgr arenaMgr = gameManager.ArenaMgr;
		arenaMgr.OnArenaInfoChangedEvent -= OnRefreshArenaPanel;
		arenaMgr.OnArenaCdUpdateEvent -= OnUpdateFightCd;
		arenaMgr.OnFightCharacterChangedEvent -= OnFightCharacterChanged;
		arenaMgr.OnCurOpponentChangedEvent -= OnCurOpponentChanged;
		arenaMgr.OnArenaSettleTickEvent -= OnArenaSettleTick;
		arenaMgr.OnWinTimesChangedEvent -= OnWinTimesChanged;
		arenaMgr.OnArenaRewardEvent -= OnArenaReward;
		arenaMgr.OnAddTimesDiscountChangedEvent -= OnAddTimesDiscountChanged;
		gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
		gameManager.ErrorMgr.OnErrorEvent -= OnSystemError;
		
		// _openClosePanel is only assigned when Start passed its binding checks.
		if(_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
			_openClosePanel.OnCloseStartEvent -= OnPanelStartClose;
		}
	}
	
	private void InitOppentList()
	{
		for(int i = 0; i < oppents.Count; i++)
		{
			ArenaOpponent opponent = oppents[i];
			opponent.OnSelectOpponent += OnOpponetHeadButtonClick;
		}
	}
	
	/// <summary>
	/// EnterArena runs first so the refreshes that follow read the state it sets up; both info
	/// types are then refreshed, followed by the countdown and the treasure bar.
	/// </summary>
	void OnPanelStartOpen(object param)
	{
		MainSceneUIManager.SetCurSystem(SystemType.Arena);
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		arenaMgr.EnterArena();
		OnRefreshArenaPanel(ArenaMgr.ArenaInfoType.Base);
		OnRefreshArenaPanel(ArenaMgr.ArenaInfoType.OpponentList);
		OnArenaSettleTick();
		UpdateTreasure();
	}
	
	void OnPanelStartClose()
	{
		GameManager.Instance.ArenaMgr.ExitArena();
	}
	
	/// <summary>
	/// Only acts while the panel is active in the hierarchy and the error is an arena error of type
	/// 0. Error id 2 offers to buy more fights, 3 shows the cooldown tip, and 4 asks to return; any
	/// other id is ignored.
	/// </summary>
	private void OnSystemError(SystemType systemType, int errorType, int errorId)
	{
		if(!gameObject.activeInHierarchy) return;
		
		if(systemType != SystemType.Arena)
		{
			return;
		}
		AlertMgr alertMgr = AlertMgr.Instance;
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		if(errorType == 0)
		{
			switch(errorId)
			{
				case 2:
				{
					alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(2526), arenaMgr.AddTimesCost), AddFightCount);
					break;
				}
				case 3:
				{
					// CDTime is divided by 60 before it is formatted, so for example 600 is shown
					// as 10.
					string str = string.Format(LanUtil.GetLanStr(2523), ArenaMgr.ArenaSetting.CDTime / 60);
					alertMgr.OpenSimpleTips(str);
					break;
				}
				case 4:
				{
					//用户当前不在战场
					Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(2531), OnReturnArena);
					break;
				}	
			}
		}
	}
	
	/// <summary>
	/// Closes the multiple-battle panel only when the player confirms.
	/// </summary>
	private void OnReturnArena(bool yesOrNo)
	{
		if(yesOrNo)
			UIManager.Instance.ClosePanel(PanelType.MulitipleBattlePanel, false);
	}
	
	/// <summary>
	/// Called on each cooldown update. While time remains, it shows the countdown and enables the
	/// button. At zero it hides the countdown and lets SetCleanCdButtonState choose the button's
	/// state and caption.
	/// </summary>
	private void OnUpdateFightCd()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		float leftTime = GameManager.Instance.ArenaMgr.FightCD;
		if(leftTime > 0)
		{
			if(!cdShow.activeSelf)
				cdShow.SetActive(true);
			if(!cleanCdButton.enabled)
				cleanCdButton.enabled = true;
			string formatStr = StringBuilderExtension.TimeToString3(leftTime);
			// An empty formatted string leaves the previous countdown text in place.
			if(!string.IsNullOrEmpty(formatStr))
			{
				cdLabel.text = formatStr;
			}
		}
		else
		{
			if(cdShow.activeSelf)
				cdShow.SetActive(false);
			SetCleanCdButtonState();
		}
	}
	
	private void OnFightCharacterChanged()
	{
		UpdateFightAbility();
	}
	
	private void OnRefreshArenaPanel(ArenaMgr.ArenaInfoType infoType)
	{
		if(!_openClosePanel.IsOpened)
			return ;
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		if(arenaMgr == null)
			return ;
		// Info types other than Base and OpponentList are ignored here.
		switch(infoType)
		{
			case ArenaMgr.ArenaInfoType.Base:		
				OnRefreshSelfInfo(arenaMgr.SelfArenaInfo);
				break;
			case ArenaMgr.ArenaInfoType.OpponentList:
				OnRefreshOpponentInfos(arenaMgr.CurOpponetList);
				break;
		}
	}
	
	/// <summary>
	/// Each slot is hidden first and shown again only if an entry exists at the same index. With
	/// two entries, slots 0 and 1 show and slot 2 stays hidden; entries past the slot count are
	/// never displayed.
	/// </summary>
	private void OnRefreshOpponentInfos(List<ArenaOpponentInfo> curOpponetInfos)
	{
		for(int i = 0; i < oppents.Count; i++)
		{
			ArenaOpponent opponent = oppents[i];
			opponent.gameObject.SetActive(false);
			ArenaOpponentInfo opponentInfo = null;
			if(i < curOpponetInfos.Count)
			{
				opponent.gameObject.SetActive(true);
				opponentInfo = curOpponetInfos[i];
				opponent.RefreshOpponentInfo(opponentInfo);
			}
		}
	}
	
	
	/// <summary>
	/// Writes rank, best rank and remaining fights out of FightCount (for example 3 left of 5),
	/// then updates the button state, fight power and rank reward, all of which depend on the new
	/// info.
	/// </summary>
	private void OnRefreshSelfInfo(ArenaInfo selfArenaInfo)
	{
		if(selfArenaInfo == null)
			return ;	
		int maxTime = ArenaMgr.ArenaSetting.FightCount;
		// This StringBuilder is shared, so it is cleared before each format and read out before
		// any other method can reuse it.
		StringBuilder stringBuilder = Global.defaultStringBuilder;
		stringBuilder.Clear();
		stringBuilder.AppendFormat(LanUtil.GetLanStr(2517), selfArenaInfo.Rank);
		selfRank.text = stringBuilder.ToString();
		stringBuilder.Clear();
		stringBuilder.AppendFormat(LanUtil.GetLanStr(2524), selfArenaInfo.BestRank);
		selfBestRank.text = stringBuilder.ToString();
		
		stringBuilder.Clear();
		stringBuilder.AppendFormat(LanUtil.GetLanStr(2519),selfArenaInfo.LeftCount, maxTime);
		chanceOfAll.text = stringBuilder.ToString();
		SetCleanCdButtonState();
		UpdateFightAbility();
		UpdateRankReward();
	}
	
	void OnAddTimesDiscountChanged()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		UpdateOnceCleanCdLabel();
	}
	
	/// <summary>
	/// A rank with no ArenaConfig entry shows 0 for both rewards.
	/// </summary>
	private void UpdateRankReward()
	{
		int rank = GameManager.Instance.ArenaMgr.SelfArenaInfo.Rank;
		ArenaConfig arenaConfig = ConfigManager.Instance.ArenaConfig.GetArenaConfigByRank(rank);
		int soul = 0;
		int arenaPoint = 0;
		if(arenaConfig != null)
		{
			soul = arenaConfig.Soul;
			arenaPoint = arenaConfig.ArenaPoint;
		}
		
		rankRewardSoulLabel.text = string.Format(LanUtil.GetLanStr(2513), soul);
		rankRewardArenaPointLabel.text = string.Format(LanUtil.GetLanStr(2513), arenaPoint);
	}
	
	/// <summary>
	/// 更新战斗力显示.
	/// </summary>
	private void UpdateFightAbility()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		// Rounds up, so a fight ability of 1234.2 is shown as 1235.
		int displayPower = Mathf.CeilToInt(arenaMgr.PlayerFightAbility);
		StringBuilder stringBuilder = Global.defaultStringBuilder;
		stringBuilder.Clear();
		stringBuilder.AppendFormat(LanUtil.GetLanStr(2518), displayPower);
		selfAbility.text = stringBuilder.ToString();
	}
	
	/// <summary>
	/// 设置清除CD按钮状态.
	/// </summary>
	private void SetCleanCdButtonState()
	{
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		// Rounded to whole seconds, so a remaining 0.4 s counts as no cooldown.
		int cdTime = Mathf.RoundToInt(GameManager.Instance.ArenaMgr.FightCD);
		ArenaInfo selfInfo = arenaMgr.SelfArenaInfo;
		if(selfInfo.LeftCount <= 0)
		{
			submitButtonName.text = LanUtil.GetLanStr(2502);
			cleanCdButton.isEnabled = true;
		}
		else if(cdTime > 0)
		{
			cleanCdButton.isEnabled = true;
			submitButtonName.text = LanUtil.GetLanStr(2501);
		}
		else
		{
			cleanCdButton.isEnabled = false;
		}
		cdShow.SetActive(cdTime > 0);
		
		UpdateOnceCleanCdLabel();
	}
	
	/// <summary>
	/// The cost follows the same rule as the button. With no fights left it shows AddTimesCost;
	/// otherwise it shows FightNowCost, even when no cooldown is running.
	/// </summary>
	private void UpdateOnceCleanCdLabel()
	{
		GameManager gameManager = GameManager.Instance;
		ArenaMgr arenaMgr = gameManager.ArenaMgr;
		ArenaInfo selfInfo = arenaMgr.SelfArenaInfo;
		//增加竞技场次数的钱钱
		//清除竞技场Cd的钱钱 
		int onceLeftCleanCdCost = selfInfo.LeftCount <= 0 ? arenaMgr.AddTimesCost : ArenaMgr.ArenaSetting.FightNowCost;
		onceCleanCd.text = string.Format(LanUtil.GetLanStr(2513), onceLeftCleanCdCost);
		int soul = gameManager.MainPlayer.PlayerInfo.Soul;
		// Color 14 when the player's Soul is below the cost, otherwise color 13.
		int colorId = soul < onceLeftCleanCdCost ? 14 : 13;
		onceCleanCd.color = SceneSingleton<ColorConfig>.Instance.GetColor(colorId);
	}
	
	void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
	{
		// Only Soul changes matter here, since Soul alone decides the cost label's color.
		if(!_openClosePanel.IsOpened || type != PlayerAttributeType.Soul)
			return ;
		UpdateOnceCleanCdLabel();
	}
	
	
	/// <summary>
	/// 点击换一批挑战目标按钮.
	/// </summary>
	public void OnChangeOpponentButtonClick()
	{
		GameManager.Instance.ArenaMgr.RefreshOpponentList();
	}
	
	/// <summary>
	/// 点击头像选择对手.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	private void OnOpponetHeadButtonClick(long playerId)
	{
		GameManager gameManager = GameManager.Instance;
		ArenaMgr arenaMgr = gameManager.ArenaMgr;
		AlertMgr alertMgr = AlertMgr.Instance;
		// Fail types other than the three handled below produce no message and no selection.
		ArenaMgr.ArenaFailType failType = arenaMgr.CheckCanStartBattle(true);
		if(failType == ArenaMgr.ArenaFailType.SystemLocked)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4206));
		}
		else if(failType == ArenaMgr.ArenaFailType.Cooling)
		{
			string str = string.Format(LanUtil.GetLanStr(2523), ArenaMgr.ArenaSetting.CDTime / 60);
			alertMgr.OpenSimpleTips(str);
		}
		else if(failType == ArenaMgr.ArenaFailType.ExceedMaxCount)
		{
			alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(2526), arenaMgr.AddTimesCost), AddFightCount);
		}
		// Only a Success result forwards the chosen player id to ArenaMgr.
		if(failType == ArenaMgr.ArenaFailType.Success)
			arenaMgr.SelectOpponent(playerId);
	}
	
	/// <summary>
	/// Runs once ArenaMgr reports the selected opponent. It seeds battle preparation with the
	/// player's fighting list and the opponent group, then opens the battle panel with this panel
	/// passed along.
	/// </summary>
	private void OnCurOpponentChanged()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		GameManager gameManager = GameManager.Instance;
		ArenaMgr arenaMgr = gameManager.ArenaMgr;
		gameManager.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Arena, 
			arenaMgr.FightingCharacterList, arenaMgr.OpponetFightGroup);
		UIManager.Instance.OpenPanel(PanelType.MulitipleBattlePanel, false, null, _openClosePanel);
	}
	
	/// <summary>
	/// 竞技场结算时间刷新.
	/// </summary>
	void OnArenaSettleTick()
	{
		// Guarded by activeInHierarchy rather than IsOpened, which lets OnPanelStartOpen fill the
		// countdown directly.
		if(!gameObject.activeInHierarchy)  
			return ;
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		arenaSettleCountDownLabel.text = string.Format(LanUtil.GetLanStr(2534), StringBuilderExtension.TimeToString2(arenaMgr.ArenaSettleCD));
	}
	
	
	/// <summary>
	/// 战斗冷却时间归0.
	/// </summary>
	public void OnCdTime2Zero()
	{
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		AlertMgr alertMgr = AlertMgr.Instance;
		// When fights remain and a cooldown is running, it asks to pay FightNowCost; when neither
		// branch applies, the click does nothing.
		if(arenaMgr.SelfArenaInfo.LeftCount == 0) //如果剩余挑战次数为0，按钮显示为“增加挑战次数”
		{
		    alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(2526), arenaMgr.AddTimesCost),AddFightCount);
		}
		else if(arenaMgr.FightCD > 0)
		{
			int cost = ArenaMgr.ArenaSetting.FightNowCost;
			alertMgr.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(2525), cost), ClearCd);
		}
		
	}
	
	void ClearCd(bool yes)
	{
		// Only a confirmed choice calls ClearCDTime; a false result shows the Soul recharge
		// notice.
		if(yes && !GameManager.Instance.ArenaMgr.ClearCDTime())
		{
		    AlertMgr.Instance.NoticeRechargeSoul();
		}		
	}
	
	void AddFightCount(bool yes)
	{
		// A false result from AddArenaFightCount after confirmation shows the Soul recharge
		// notice.
		if(yes && !GameManager.Instance.ArenaMgr.AddArenaFightCount())
		{
		    AlertMgr.Instance.NoticeRechargeSoul();
		}
	}
	

	
	public void OnOpenDefendesPanel()
	{
		Singleton<UIManager>.Instance.OpenPanel(PanelType.ArenaRecordPanel);
	}
	
	public void OnOpenRankPanel()
	{
		Singleton<UIManager>.Instance.OpenPanel(PanelType.ArenaRankingPanel);
	}
	
	/// <summary>
	/// 跳转到商店按钮的响应
	/// </summary>
	public void OnClickShopButton()
	{
		MainSceneUIManager mainSceneUiManager = SceneSingleton<MainSceneUIManager>.Instance;
		if(mainSceneUiManager != null)
		{
			// Targets the arena shop inside the shop system; the two unused parameters are set to
			// 0.
			TargetSystem targetSystem = new TargetSystem();
			targetSystem.systemType = (int)SystemType.Shop;
			targetSystem.param1 = (int)ShopType.ArenaShop;
			targetSystem.param2 = 0;
			targetSystem.param3 = 0;
			mainSceneUiManager.OpenTargetSystem(targetSystem);
		}
	}

	
	/// <summary>
	/// 战斗胜利次数改变.
	/// </summary>
	void OnWinTimesChanged()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		UpdateTreasure();
	}
	
	/// <summary>
	/// 竞技场挑战奖励领取. 
	/// </summary>
	void OnArenaReward()
	{
		if(!_openClosePanel.IsOpened)
			return ;
		UIManager uiManager = Singleton<UIManager>.Instance;
		// The reward items are only filled in when OpenPanel reports success.
		if(uiManager.OpenPanel(PanelType.RewardPanel, false, null, null))
		{
			OpenClosePanel openClosePanel = uiManager.GetPanel(PanelType.RewardPanel);
			RewardPanel rewardPanel = openClosePanel.GetComponent<RewardPanel>();
			List<ItemInfo> itemInfos = GameManager.Instance.ArenaMgr.ArenaReward;
			rewardPanel.UpdateReward(itemInfos, null, null, false);
		}
	}
	
	/// <summary>
	/// 点击宝箱按钮.
	/// </summary>
	void OnTreasureClick()
	{
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		ArenaSetting arenaSetting = ArenaMgr.ArenaSetting;
		// The tip shows the wins still needed; with a condition of 10 and 7 wins it shows 3. Once
		// the condition is met, this handler does nothing.
		if(arenaMgr.TotalWinTimes < arenaSetting.AwardCondition)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(2544), arenaSetting.AwardCondition - arenaMgr.TotalWinTimes));
		}
	}
	
	/// <summary>
	/// 更新宝箱领取状态.
	/// </summary>
	void UpdateTreasure()
	{
		ArenaMgr arenaMgr = GameManager.Instance.ArenaMgr;
		ArenaSetting arenaSetting = ArenaMgr.ArenaSetting;
		treasureRatioLabel.text = string.Format(LanUtil.GetLanStr(1004), arenaMgr.TotalWinTimes, arenaSetting.AwardCondition);
		// Float division gives the fill fraction, so 7 wins of 10 fills 0.7; more wins than the
		// condition push it past 1.
		treasureBox.fillAmount = (float)arenaMgr.TotalWinTimes / (float)arenaSetting.AwardCondition;
	}
	
	/// <summary>
	/// 返回主界面
	/// </summary>
	public void OnOpenMainPanel()
	{
		MainSceneUIManager mainSceneUiManager = SceneSingleton<MainSceneUIManager>.Instance;
		if(mainSceneUiManager != null)
		{
			// Closing goes through MainSceneUIManager and only happens when it exists in the
			// scene.
			mainSceneUiManager.ClosePanel(PanelType.ArenaPanel);
		}
	}
}

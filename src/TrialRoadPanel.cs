/*
 * Drives the trial road panel. On first open it builds one row per trial config from a template.
 * On every open, and on the manager's count, id and global-state events, it refreshes the opponent
 * card, the row states with the scroll position, and the reset count and start button. Buttons
 * lead to reset with confirmation, the trial shop, character selection and starting a fight, each
 * checking SoulTrialMgr state first. Selection events from SelectCharacterMgr are attached when
 * the fight setting opens and detached when a selection is confirmed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// OpenClosePanel must be on the same object; Awake reads it to hook the open event.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class TrialRoadPanel : MonoBehaviour
{
	/// <summary>
	/// 对手模型对象;
	/// </summary>
	public GameObject oppentGameObj;
	
	/// <summary>
	/// 对手;
	/// </summary>
	public PortraitController opponentPortrait;
	
	/// <summary>
	/// 对手名字;
	/// </summary>
	public UILabel opponentNameLab;
	
	/// <summary>
	/// 对手战斗力;
	/// </summary>
	public UILabel opponetFightLab;
	
	/// <summary>
	/// 全部完成图片;
	/// </summary>
	public GameObject finishObj;
	
	/// <summary>
	/// 可重置次数;
	/// </summary>
	public UILabel resetTimesLab;
	
	/// <summary>
	/// 重置的按钮;
	/// </summary>
	public UIButton resetBtn;
	
	/// <summary>
	/// 试炼商店按钮;
	/// </summary>
	public UIButton trialShopBtn;
	
	/// <summary>
	/// 战斗设置按钮;
	/// </summary>
	public UIButton fightSettingBtn;
	
	/// <summary>
	/// 开始试炼按钮;
	/// </summary>
	public UIButton startTrialBtn;
	
	/// <summary>
	/// 开始试炼按钮图片;
	/// </summary>
	public UISprite startTrialSpr;
	
	/// <summary>
	/// 关卡表格;
	/// </summary>
	public UIGrid uiGrid;
	
	/// <summary>
	/// 关卡模版对象;
	/// </summary>
	public TrialRoadLevelItem templateItem;
	
	/// <summary>
	/// 可滚动视图;
	/// </summary>
	public UIScrollView uiScrollView;
	
	/// <summary>
	/// 试炼列表;
	/// </summary>
	private List<TrialRoadLevelItem> _soulTrialItemList;
	
	/// <summary>
	/// Open关闭方法包装类;
	/// </summary>
	private OpenClosePanel _openClosePanel;
	
	/// <summary>
	/// 初始化状态;
	/// </summary>
	private bool _isInited;
	
	/// <summary>
	/// 每行的高度;
	/// </summary>
	private const int ITEM_SPACE = 135;
	
	/// <summary>
	/// 可视的高度;
	/// </summary>
	private const int VIEW_SIZE = 580;
	
	/// <summary>
	/// 最大可偏移的关卡数;
	/// </summary>
	private const int MAX_MOVE_INDEX = 4;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		if (opponentPortrait == null
		    || opponentNameLab == null
		    || opponetFightLab == null            
		    || finishObj == null
		    || resetTimesLab == null
		    || resetBtn == null
		    || trialShopBtn == null
		    || fightSettingBtn == null
		    || startTrialBtn == null
		    || startTrialSpr == null)		    
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning("TrialRoadPanel bind error");
			}			
			// On a missing binding nothing is hooked and the row list is never created, so the
			// panel stays inert.
			return;
		}
		
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStartPanel;
		
		
		EventDelegate.Add(resetBtn.onClick, ResetSoulTrial);
		EventDelegate.Add(trialShopBtn.onClick, OpenTrialShop);
		EventDelegate.Add(fightSettingBtn.onClick, OpenFightSetting);
		EventDelegate.Add(startTrialBtn.onClick, StartFight);
		
		_soulTrialItemList = new List<TrialRoadLevelItem>();
		
		// These handlers stay attached for the panel's lifetime, even while it is closed, and are
		// detached in OnDestroy.
		var soulTrialMgr = GameManager.Instance.SoulTrialMgr;
		soulTrialMgr.OnUpdateSoulTrialCountEvent += OnUpdateSoulTrialCount;
		soulTrialMgr.OnSoulTrialIdChangedEvent += OnSoulTrialIdChanged;	
		soulTrialMgr.OnSoulTrialGlobalStateChangedEvent += OnSoulTrialGlobalStateChanged;
		
	}
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		GameManager gameMgr = GameManager.Instance;
		if (gameMgr != null)
		{
			var soulTrialMgr = gameMgr.SoulTrialMgr;
			soulTrialMgr.OnUpdateSoulTrialCountEvent -= OnUpdateSoulTrialCount;
			soulTrialMgr.OnSoulTrialIdChangedEvent -= OnSoulTrialIdChanged;	
			soulTrialMgr.OnSoulTrialGlobalStateChangedEvent -= OnSoulTrialGlobalStateChanged;
		}
	}
	
	/// <summary>
	/// 打开面板事件;
	/// </summary>
	private void OnOpenStartPanel(object param)	
	{
		// Rows are built once on the first open; InitLevelItem must run before UpdateLevelItem,
		// which walks the row list.
		if (_isInited == false)
		{
			InitLevelItem();
		}
		
		UpdateCurOpponentInfo();
		UpdateLevelItem();
		UpdateMisc();
	}
	
	/// <summary>
	/// 更新当前内塔状态事件;
	/// </summary>
	private void OnUpdateSoulTrialCount()
	{
		UpdateMisc();
	}
	
	/// <summary>
	/// 更新当前所处本章事件;
	/// </summary>
	private void OnSoulTrialIdChanged()
	{
		UpdateCurOpponentInfo();
		UpdateLevelItem();
		UpdateMisc();
	}
	
	/// <summary>
	/// 更新当前全塔状态;
	/// </summary>
	private void OnSoulTrialGlobalStateChanged()	
	{
		UpdateCurOpponentInfo();
		UpdateLevelItem();
		UpdateMisc();
	}
	
	/// <summary>
	/// 初始化关卡表格;
	/// </summary>
	private void InitLevelItem()
	{
		// Needs at least one config: the template itself becomes row 0 and clones become the rest.
		List<SoulTrialConfig> soulTrialList = ConfigManager.Instance.SoulTrial.GetSoulTrialList();
		Transform templateItemTrans = templateItem.transform;
		// Custom sorting by SortItem orders rows by the numeric names assigned below.
		uiGrid.sorting = UIGrid.Sorting.Custom;
		uiGrid.onCustomSort = SortItem;
		
		templateItem.name = "0";
		templateItem.Init(soulTrialList[0].Id);
		_soulTrialItemList.Add(templateItem);
		
		for (int i=1; i<soulTrialList.Count; ++i)
		{
			// Each clone is initialized again below with its own id, replacing what it copied from
			// the already initialized template.
			TrialRoadLevelItem trialItem = GameObject.Instantiate(templateItem, templateItemTrans.position, templateItemTrans.rotation) as TrialRoadLevelItem;
			Transform trialItemTrans = trialItem.transform;
			trialItemTrans.parent = uiGrid.transform;
			// Reparenting keeps world scale, so local scale is reset to one to match the grid.
			trialItemTrans.localScale = Vector3.one;
			trialItemTrans.localRotation = templateItemTrans.localRotation;
			
			trialItem.name = i.ToString();
			trialItem.Init(soulTrialList[i].Id);
			_soulTrialItemList.Add(trialItem);
		}
		
		uiGrid.Reposition();
		uiScrollView.ResetPosition();
		
		_isInited = true;
	}
	
	/// <summary>
	/// 表格排序;
	/// </summary>
	private static int SortItem(Transform a, Transform b)
	{
		// Names are row indices; comparing b to a sorts in descending order, e.g. "7" before "3",
		// so the last trial comes first in the grid.
		int aId = int.Parse(a.name);
		return int.Parse(b.name).CompareTo(aId);                	
	}
	
	private void UpdateCurOpponentInfo()
	{
		var soulTrialMgr = GameManager.Instance.SoulTrialMgr;		
		SoulTrialGlobalState globalState = soulTrialMgr.SoulTrialGlobalState;
		// With every trial passed there is no opponent, so the whole opponent object is hidden.
		if(globalState == SoulTrialGlobalState.PassAll)
		{
			oppentGameObj.SetActive(false);
			return;
		}
		
		oppentGameObj.SetActive(true);
		
		opponentPortrait.gameObject.SetActive(true);
		
		SoulTrialOppenentInfo opponentInfo = soulTrialMgr.SoulTrialOppenentInfo;
		opponentNameLab.text = string.Format(LanUtil.GetLanStr(2914), opponentInfo.PlayerName, opponentInfo.PlayerLevel);
		opponetFightLab.text = string.Format(LanUtil.GetLanStr(2919), opponentInfo.Fighting);
		opponentPortrait.SetPortraitByCharacterId(
			opponentInfo.CharacterId,
			opponentInfo.StageLevel
			);
	}
	
	/// <summary>
	/// 更新位置;
	/// </summary>
	private void UpdateLevelItem()
	{
		int firstUnfinishedItemIndex = -1;
		for (int i = 0; i < _soulTrialItemList.Count; i++)
		{
			// Every row gets its state set; only the first row reporting not finished is
			// remembered.
			if (!_soulTrialItemList[i].SetFinishState() && firstUnfinishedItemIndex == -1)
			{
				firstUnfinishedItemIndex = i;
			}
		}
		
		if (firstUnfinishedItemIndex != -1)
		{
			// Rows are in reverse order, so this counts rows from the start of the grid through
			// the first unfinished one: with 10 rows and index 2, itemIndex is 8.
			int itemIndex = _soulTrialItemList.Count - firstUnfinishedItemIndex;
			// Up to 4 rows (540) fit the 580 view, so no scroll is needed; beyond that the view
			// moves so the target row ends at the bottom edge, e.g. 8 * 135 - 580 = 500.
			if (itemIndex > MAX_MOVE_INDEX)
			{
				uiScrollView.ResetPosition();
				uiScrollView.MoveRelative(new Vector3(0, itemIndex * ITEM_SPACE - VIEW_SIZE));
			}
			else
			{
				uiScrollView.ResetPosition();
			}
		}
		else
		{
			// No unfinished row, as after passing all, resets to the start.
			uiScrollView.ResetPosition();
		}
	}
	
	private void UpdateMisc()
	{
		var soulTrialMgr = GameManager.Instance.SoulTrialMgr;
		SoulTrialGlobalState globalState = soulTrialMgr.SoulTrialGlobalState;
		
		finishObj.SetActive(globalState == SoulTrialGlobalState.PassAll);
		
		resetTimesLab.text = string.Format(LanUtil.GetLanStr(45), soulTrialMgr.LeftResetTimes);
		
		// After passing all, the start button is disabled and its sprite drawn with the desaturate
		// material; otherwise the material is cleared.
		startTrialBtn.enabled = !(globalState == SoulTrialGlobalState.PassAll);
		startTrialSpr.CustomMaterial = globalState == SoulTrialGlobalState.PassAll ? UIManager.Instance.DesaturateMaterial : null;
		
		// Runs on every refresh, including each count update event.
		GameManager.Instance.SoulTrialMgr.PrepareSoulTrial();
	}
	
	/// <summary>
	/// 重置;
	/// </summary>
	private void ResetSoulTrial()
	{
		int surplusCount = GameManager.Instance.SoulTrialMgr.LeftResetTimes;
		// With no reset left only a tip is shown; otherwise the reset waits for the player's
		// confirmation in RestartSoul.
		if (surplusCount == 0)
		{
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(2902), null);
		}
		else
		{
			AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(2901), RestartSoul);
		}
	}
	
	/// <summary>
	/// 确认重置;
	/// </summary>
	private void RestartSoul(bool yesOrNo)
	{
		if (yesOrNo == false)
		{
			return;
		}
		
		SoulTrialMgr soulMgr = GameManager.Instance.SoulTrialMgr;			
		int surplusCount = soulMgr.LeftResetTimes;
		// The count is read again at confirmation time, so a request goes out only if resets
		// remain then.
		if (surplusCount > 0)
		{
			soulMgr.ReqRestartSoulTrial();
		}
	}
	
	private void OpenTrialShop()
	{
		MainSceneUIManager msUIMgr = MainSceneUIManager.Instance;
		// Without a main scene UI manager the shop button does nothing.
		if (msUIMgr != null)
		{
			TargetSystem targetSystem = new TargetSystem();
			targetSystem.systemType = (int)SystemType.Shop;
			targetSystem.param1 = (int)ShopType.SoulTrialShop;
			targetSystem.param2 = 0;
			targetSystem.param3 = 0;
			msUIMgr.OpenTargetSystem(targetSystem);
		}
	}
	
	/// <summary>
	/// 打开战斗设置面板;
	/// </summary>
	private void OpenFightSetting()
	{
		GameManager gameMgr = GameManager.Instance;
		SelectCharacterMgr selectChaMgr = gameMgr.SelectCharacterMgr;
		BattlePrepareMgr battlePrepareMgr = gameMgr.BattlePrepareMgr;
		
		// Selection does not open when every character has zero HP, and no handlers are attached
		// then.
		if (gameMgr.SoulTrialMgr.IsAllCharacterhHPZero())
		{
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(200033), null);
			return;
		}
		
		SelectCharacterShowType type = SelectCharacterShowType.ShowUnlockUsedHideLimit;
		selectChaMgr.Init(type, battlePrepareMgr.SelfFighterId, battlePrepareMgr.SelectCharacterExtra, 
			true, true, 3);
		// Attached each time the panel opens; OnSelectionConfirmed detaches them.
		selectChaMgr.SelectCharacterChangedEvent += OnCharacterSelected;
		selectChaMgr.SelectionConfirmedEvent += OnSelectionConfirmed;
		
		UIManager.Instance.OpenPanel(PanelType.CharacterSelectPanel, false);
	}
	
	/// <summary>
	/// 开始战斗;
	/// </summary>
	private void StartFight()
	{
		GameManager gameMgr = GameManager.Instance;
		int selfCharId = gameMgr.BattlePrepareMgr.SelfFighterId;
		var failType = gameMgr.SoulTrialMgr.StartSoulTrial(selfCharId);
		// None means the trial started; each known failure maps to its own tip, and any other type
		// shows an empty tip.
		if (failType != SoulTrialFailType.None)
		{
			string tips = string.Empty;
			if (failType == SoulTrialFailType.Invalid)
			{
				tips = LanUtil.GetLanStr(4206);
			}
			else if (failType == SoulTrialFailType.InSoulTrial)
			{
				tips = LanUtil.GetLanStr(2907);
			}
			else if (failType == SoulTrialFailType.HpNotEnough)
			{
				tips = LanUtil.GetLanStr(2904);
			}
			
			AlertMgr.Instance.OpenSimpleTips(tips, null);
		}
	}
	
	/// <summary>
	/// 选择角色完成;
	/// </summary>
	void OnSelectionConfirmed(int charId)
	{
		GameManager gameMgr = GameManager.Instance;
		SelectCharacterMgr selectChaMgr = gameMgr.SelectCharacterMgr;
		// Detaching here ends the subscription made in OpenFightSetting for this selection round.
		selectChaMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
		selectChaMgr.SelectionConfirmedEvent -= OnSelectionConfirmed;
		selectChaMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
	}
	
	/// <summary>
	/// 角色被选择;
	/// </summary>
	private void OnCharacterSelected(int charId, SelectState state)
	{
		// Selection changes are ignored while this panel is closed; only a Select state sets the
		// fighter that StartFight uses.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		if (state == SelectState.Select)
		{
			GameManager.Instance.BattlePrepareMgr.SetSelfFighter(charId);
		}
	}
}

/*
 * Drives the gang detail screen. It shows the gang's flag, name and level, experience bar, gang
 * and personal activity, worship count and member count, and a recycled member list. Awake checks
 * every serialized reference, then subscribes to the gang manager, the gang level manager, the
 * sibling OpenClosePanel and the wrap content. Opening runs a full refresh through
 * OnGangDetailInfoChanged, and later events refresh single parts. Most handlers return early while
 * the panel is closed. _memberList mirrors the wrap content's rows so a member can be located by
 * index or by player id.
 */
using UnityEngine;

/// <summary>
/// Awake reads OpenClosePanel with GetComponent and uses it without a null check, so the attribute
/// makes Unity add that component.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangDetailPanel : MonoBehaviour
{
	//帮派旗子
	public GangFlagInfo gangFlag;
	//帮派名字
	public UILabel gangNameLab;
	//帮派活跃度
	public UILabel gangActivityValue;
	//个人活跃度
	public UILabel personalActivityValue;
	//膜拜次数
	public UILabel worshipTimes;
	//成员数量
	public UILabel gangMemberCount;
	//帮派经验条
	public UISprite gangLevelExpProgressSpr;
	//等级经验
	public UILabel gangLevelExpLab;
	//帮派成员
	public UIWrapContent memberContent;

	public UIScrollView scrollView;
	/// <summary>
	/// IsOpened on this component gates nearly every refresh below; it stays null if Awake exits
	/// early, which OnDestroy guards against.
	/// </summary>
	private OpenClosePanel _selfOpenClosePanel;
	//帮派GM界面
	public UIButton openSettingPanelBtn;
	//帮派商店
	public UIButton gangShopBtn;
	//成员按钮
	public UIButton memberBtn;
	//功能按钮
	public UIButton functionsBtn;
	//成员列表
	public GameObject membersListGo;
	//功能列表
	public GameObject functionListGo;
	//帮派升级
	public UIButton gangLevelInfoBtn;
	// 回家
	public UIButton joinHomeBtn;

	private void Awake()
	{
		// If any binding is missing, Awake returns before subscribing to anything, so the panel
		// never reacts to events; the error is logged only when Global.DEBUG is set.
		if ((gangFlag == null) || (gangNameLab == null) || (gangActivityValue == null) ||
			(personalActivityValue == null) || (worshipTimes == null) || (gangMemberCount == null) ||
			(gangLevelExpProgressSpr == null) || (gangLevelExpLab == null) || (memberContent == null) ||
			(scrollView == null) || (openSettingPanelBtn == null) || (gangShopBtn == null) || (memberBtn == null) ||
			(functionsBtn == null) || (membersListGo == null) || (functionListGo == null) ||
			(gangLevelInfoBtn == null) || (joinHomeBtn == null))
		{
			if (Global.DEBUG)
			{
				Debug.LogError("GangDetailPanel Bind Error: bind objects can not be null.");
			}
			return;
		}
		_selfOpenClosePanel = gameObject.GetComponent<OpenClosePanel>();
		// Opening triggers the full refresh, and finishing the close clears the new-notice flag.
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		_selfOpenClosePanel.OnCloseFinishedEvent += OnPanelFinishClose;
		var gangMgr = Singleton<GameManager>.Instance.GangMgr;
		gangMgr.OnGangDetailChangeEvent += OnGangDetailInfoChanged;
		gangMgr.OnWorshipResultEvent += OnWorshipResult;
		gangMgr.OnQuitGangResultEvent += OnQuitGangResult;
		gangMgr.OnGangActivePointsChangeEvent += OnGangActiveInfoChanged;
		// Both the current and the maximum gang activity events go to one handler because the
		// label shows both values together.
		gangMgr.OnMaxGangActiveChangeEvent += OnGangActiveInfoChanged;
		gangMgr.OnGetGangWorshipRewardEvent += UpdateWorshipInfo;
		gangMgr.OnSelfInfoChangedEvent += UpdateWorshipInfo;
		gangMgr.OnGangMemberInfoChangeEvent += UpdateMemberInfo;
		gangMgr.OnGangSettingChangeEvent += UpdateGangSettingInfo;
		gangMgr.OnSingleGangMemberInfoChangeEvent += OnSingleGangMemberInfoChange;
		gangMgr.OnGangNameChangeEvent += OnGangNameChange;
		gangMgr.OnMaxGangMemberActiveChangeEvent += OnMaxGangMemberActiveChange;
		gangMgr.OnMaxGangMemberNumChangeEvent += OnMaxGangMemberNumChange;
		gangMgr.OnGangAttributeChangeEvent += OnGangAttributeChange;

		var gangLevelMgr = Singleton<GameManager>.Instance.GangLevelMgr;
		gangLevelMgr.OnGangLevelChangeEvent += OnGangLevelChange;
		
		//帮派设置
		EventDelegate.Add(openSettingPanelBtn.onClick,  new EventDelegate.Callback(OnOpenGangSettingPanelClick));
		//商店按钮
		EventDelegate.Add(gangShopBtn.onClick,  OnGangShopClick);
		//回家按钮
		EventDelegate.Add(joinHomeBtn.onClick,  OnJoinHomeClick);

		// A click on the panel's own GameObject closes the panel through OnGoClick.
		UIEventListener.Get(gameObject).onClick = OnGoClick;
		//成员按钮
		EventDelegate.Add(memberBtn.onClick,  OnMemberBtnClick);
		//功能按钮
		EventDelegate.Add(functionsBtn.onClick,  OnFunctionsBtnClick);
		//帮派升阶
		EventDelegate.Add(gangLevelInfoBtn.onClick,  OnGangLevelClick);

		// These callbacks keep _memberList in the same order as the wrap content's item
		// transforms, which OnInitMemberItem indexes into.
		memberContent.onInitializeItem += OnInitMemberItem;
		memberContent.OnInitItemList += OnInitMemberItemList;
		memberContent.OnAddItemEvent += OnAddMemberItem;
		//默认成员按钮
		OnMemberBtnClick();
	}

	private void OnDestroy()
	{
		if (_selfOpenClosePanel != null)
		{
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
		var game = Singleton<GameManager>.Instance;
		// The GameManager instance is checked because it may already be gone during teardown, and
		// the gang managers are reached through it.
		if (game != null)
		{
			var gangMgr = game.GangMgr;
			gangMgr.OnGangDetailChangeEvent -= OnGangDetailInfoChanged;
			gangMgr.OnWorshipResultEvent -= OnWorshipResult;
			gangMgr.OnQuitGangResultEvent -= OnQuitGangResult;
			gangMgr.OnGangActivePointsChangeEvent -= OnGangActiveInfoChanged;
			gangMgr.OnMaxGangActiveChangeEvent -= OnGangActiveInfoChanged;
			gangMgr.OnGetGangWorshipRewardEvent -= UpdateWorshipInfo;
			gangMgr.OnSelfInfoChangedEvent -= UpdateWorshipInfo;
			gangMgr.OnGangMemberInfoChangeEvent -= UpdateMemberInfo;
			gangMgr.OnGangSettingChangeEvent -= UpdateGangSettingInfo;
			gangMgr.OnSingleGangMemberInfoChangeEvent -= OnSingleGangMemberInfoChange;
			gangMgr.OnGangNameChangeEvent -= OnGangNameChange;
			gangMgr.OnMaxGangMemberActiveChangeEvent -= OnMaxGangMemberActiveChange;
			gangMgr.OnMaxGangMemberNumChangeEvent -= OnMaxGangMemberNumChange;
			gangMgr.OnGangAttributeChangeEvent -= OnGangAttributeChange;
			game.GangLevelMgr.OnGangLevelChangeEvent -= OnGangLevelChange;
		}
		if (memberContent != null)
		{
			memberContent.onInitializeItem -= OnInitMemberItem;
			memberContent.OnInitItemList -= OnInitMemberItemList;
			memberContent.OnAddItemEvent -= OnAddMemberItem;
		}
	}

	/// <summary>
	/// wrapIndex picks the pooled row by its position in _memberList, and realIndex picks the
	/// member from GetMembers(), so both lists must stay aligned with the wrap content.
	/// </summary>
	private void OnInitMemberItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (_selfOpenClosePanel.IsOpened)
		{
			var members = Singleton<GameManager>.Instance.GangMgr.GangDetail.GetMembers();
			_memberList[wrapIndex].SetGangMemberInfo(members[realIndex]);
		}
	}

	/// <summary>
	/// Filled by OnInitMemberItemList and extended by OnAddMemberItem; it is searched by PlayerId
	/// in FindGangMemberInfoItem.
	/// </summary>
	private System.Collections.Generic.List<GangMemberInfoPanel> _memberList = new System.Collections.Generic.List<GangMemberInfoPanel>();
	private void OnInitMemberItemList()
	{
		// Cleared first so that a rebuilt item list does not leave stale or duplicate rows.
		_memberList.Clear();
		var transList = memberContent.ItemList;
		for (int i = 0; i < transList.Count; i++)
		{
			var item = transList[i];
			var panel = item.GetComponent<GangMemberInfoPanel>();
			_memberList.Add(panel);
		}
	}

	private void OnAddMemberItem(Transform item)
	{
		var panel = item.GetComponent<GangMemberInfoPanel>();
		_memberList.Add(panel);
	}

	private void OnPanelStartOpen(object param)
	{
		var gangMgr = Singleton<GameManager>.Instance.GangMgr;
		// Claims any pending reward for having been worshiped before the screen is drawn.
		if (gangMgr.HasBeWorshipedReward)
		{
			gangMgr.GetBeWorshipedReward();
		}
		OnGangDetailInfoChanged();

		// The go-home button is hidden while the player is already in the gang home level.
		joinHomeBtn.gameObject.SetActive(!Singleton<LevelManager>.Instance.IsGangHomeLevel);
	}

	private void OnPanelFinishClose()
	{
		Singleton<GameManager>.Instance.GangMgr.HasNewNotice = false;
	}

	/// <summary>
	/// Redraws every section; ResetPosition runs last so the scroll view returns to its start after
	/// the member list has been resized.
	/// </summary>
	private void OnGangDetailInfoChanged()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		UpdateGangNameAndLevel();
		UpdateGangLevelExp();
		UpdateGangSettingInfo();
		UpdateWorshipInfo();
		UpdateGangActive();
		UpdateMemberInfo(0, GangMenberChangeType.Update);
		scrollView.ResetPosition();
	}

	private void UpdateGangSettingInfo()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		var info = Singleton<GameManager>.Instance.GangMgr.GangDetail.Info;
		gangFlag.Init(info.Flag);
	}

	private void UpdateMemberInfo(long playerId, GangMenberChangeType type)
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		//更新成员信息
		var members = Singleton<GameManager>.Instance.GangMgr.GangDetail.GetMembers();
		// If the row count is unchanged, only the rows' data is re-pushed; otherwise setting
		// MaxIndex resizes the list. For example, 12 members give MaxIndex 11. With no members
		// MaxIndex becomes -1.
		if (memberContent.MaxIndex == members.Count - 1)
		{
			memberContent.ForceUpdateItemList();
		}
		else
		{
			memberContent.MaxIndex = members.Count - 1;
		}
		//成员数量
		UpdateMemberCount();
	}

	private void UpdateWorshipInfo()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		var gangMgr = Singleton<GameManager>.Instance.GangMgr;
		// The label reads as worshipped/allowed, for example 2 of a daily total of 3.
		int total = Singleton<ConfigManager>.Instance.GangSetting.Worshiptime;
		int count = gangMgr.SelfActivityInfo.GetWorshipPlayers().Count;
		worshipTimes.text = string.Format(LanUtil.GetLanStr(4630), count, total);
		//回去重新获取玩家的膜拜列表 强制刷新出来
		if (count == 0)
		{
			// With no worships recorded, every row is re-initialized from member data so worship
			// buttons are reset, and the method stops here.
			UpdateMemberInfo(0, GangMenberChangeType.Update);
			return;
		}
		// Once the limit is reached, worship is disabled on every pooled row. Below it, only rows
		// for players in CurWorshipedList are disabled. For example, with total 3 and count 3 all
		// rows are disabled; with count 1 only that player's row, if visible, is disabled.
		if (count >= total)
		{
			for (int i = 0; i < _memberList.Count; i++)
			{
				_memberList[i].EnableWorship(false);
			}
		}
		else
		{
			var worshipList = gangMgr.CurWorshipedList;
			for (int i = 0; i < worshipList.Count; i++)
			{
				GangMemberInfoPanel one = FindGangMemberInfoItem(worshipList[i]);
				if (one != null)
				{
					one.EnableWorship(false);
				}
			}
		}
	}

	/// <summary>
	/// Linear search over the pooled rows; returns null when no row is currently bound to that
	/// player, so callers skip members not on screen.
	/// </summary>
	private GangMemberInfoPanel FindGangMemberInfoItem(long playerId)
	{
		for (int i = 0; i < _memberList.Count; i++)
		{
			if (playerId == _memberList[i].PlayerId)
			{
				return _memberList[i];
			}
		}
		return null;
	}

	private void UpdateGangNameAndLevel()
	{
		//帮派名字
		var gameMgr = Singleton<GameManager>.Instance;
		string name = gameMgr.GangMgr.GangDetail.Info.Name;
		int level = gameMgr.GangLevelMgr.GangLevel;
		// Format 4510 receives the name and the level from the level manager, not from the gang
		// info.
		gangNameLab.text = string.Format(LanUtil.GetLanStr(4510), name, level);
	}

	private void UpdateGangLevelExp()
	{
		var mgr = Singleton<GameManager>.Instance.GangLevelMgr;
		// At max level the bar is shown full and the numeric label is hidden.
		if (mgr.IsMaxLevel())
		{
			//满级之后不显示经验条
			gangLevelExpProgressSpr.fillAmount = 1.0f;
			gangLevelExpLab.gameObject.SetActive(false);
		}
		else
		{
			gangLevelExpLab.gameObject.SetActive(true);
			
			var gangLvl = mgr.GangLevel;
			int cur = mgr.GetCurExpBalance();
			// total is the experience needed from the current level to the next. For example, cur
			// 150 and total 600 give a fill of 0.25.
			int total = mgr.GetRequireExpToUpgrade(gangLvl, gangLvl + 1);
			gangLevelExpLab.text = string.Format(LanUtil.GetLanStr(4686), cur, total);
			gangLevelExpProgressSpr.fillAmount = (float)cur/total;
		}
	}

	private void UpdateGangActive()
	{
		var gangMgr = Singleton<GameManager>.Instance.GangMgr;
		//帮派活跃/帮派活跃上限  
		string gangActiveStr = string.Format(LanUtil.GetLanStr(4628), gangMgr.GangDetail.Info.Active, gangMgr.MaxGangActive);
		gangActivityValue.text = gangActiveStr;
		//个人活跃
		string personalActStr = string.Format(LanUtil.GetLanStr(4629), gangMgr.SelfMemberInfo.TotalActive);
		personalActivityValue.text = personalActStr;
	}

	private void UpdateMemberCount()
	{
		var gangMgr = Singleton<GameManager>.Instance.GangMgr;
		var memberInfos = gangMgr.GangDetail.GetMembers();
		//成员数量=帮派成员数量/帮派成员数量上限
		string memberCountStr = string.Format(LanUtil.GetLanStr(4631), memberInfos.Count, gangMgr.MaxGangMemberNum);
		gangMemberCount.text = memberCountStr;
	}

	private void OnOpenGangSettingPanelClick()
	{
		Singleton<UIManager>.Instance.OpenPanel(PanelType.GangSettingPanel);
	}

	private void OnGangShopClick()
	{
		var mainUI = SceneSingleton<MainSceneUIManager>.Instance;
		// The shop opens only when a main scene UI manager exists; the target system is the Shop
		// type with GangShop as its first parameter.
		if (mainUI != null)
		{
			TargetSystem ts = new TargetSystem();
			ts.systemType = (int)SystemType.Shop;
			ts.param1 = (int)ShopType.GangShop;
			ts.param2 = 0;
			ts.param3 = 0;
			mainUI.OpenTargetSystem(ts);
		}
	}

	private void OnJoinHomeClick()
	{
		// The home button only shows tip 4206.
		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4206), null);
	}

	private void OnGoClick(GameObject go)
	{
		// In the main level the panel is closed through the main scene's GangPanel entry;
		// elsewhere the OpenClosePanel closes itself.
		if (Singleton<LevelManager>.Instance.IsMainLevel)
		{
			MainSceneUIManager.CloseMainPanelFunction(PanelType.GangPanel);
		}
		else
		{
			_selfOpenClosePanel.Close(false);
		}
	}

	private void OnMemberBtnClick()
	{
		// Shows the member list and hides the function list; OnFunctionsBtnClick does the reverse,
		// so exactly one is visible.
		membersListGo.SetActive(true);
		functionListGo.SetActive(false);
	}

	private void OnFunctionsBtnClick()
	{
		membersListGo.SetActive(false);
		functionListGo.SetActive(true);
	}

	/// <summary>
	/// 帮派升级
	/// </summary>
	private void OnGangLevelClick()
	{
		Singleton<UIManager>.Instance.OpenPanel(PanelType.GangLevelPanel);
	}

	private void OnQuitGangResult(GangOperationResult result, long gangId)
	{
		// Only a successful quit is handled, with a tip and a close; other results are ignored.
		// This handler does not check IsOpened.
		switch (result)
		{
		case GangOperationResult.Success:
		{
			//玩家退出帮派成功,关闭界面
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4696), null);
			_selfOpenClosePanel.ClosePanel();
			break;
		}
		}
	}

	private void OnWorshipResult(GangOperationResult result)
	{
		// Maps each worship failure code to its own tip; Success and any unlisted result show
		// nothing.
		switch (result)
		{
		case GangOperationResult.Success:
			break;
		case GangOperationResult.PlayerNotExist:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4604), null);
			break;
		case GangOperationResult.WorshipRepeated:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4609), null);
			break;
		case GangOperationResult.HighJob:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4610), null);
			break;
		case GangOperationResult.SystemError:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616), null);
			break;
		case GangOperationResult.InvalidParam:
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617), null);
			break;
		}
	}

	private void OnSingleGangMemberInfoChange(GangMemberInfo memberInfo)
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		// Only the row currently showing that player is updated; members outside the pooled rows
		// are not touched.
		GangMemberInfoPanel one = FindGangMemberInfoItem(memberInfo.PlayerId);
		if (one != null)
		{
			one.SetGangMemberInfo(memberInfo);
		}
	}

	private void OnGangNameChange(ChangeGangNameResult result)
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		// A failed rename leaves the displayed name unchanged.
		if (result != ChangeGangNameResult.Success)
		{
			return;
		}
		UpdateGangNameAndLevel();
	}

	private void OnGangActiveInfoChanged()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		UpdateGangActive();
	}

	private void OnMaxGangMemberActiveChange()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		// A new cap on member activity re-pushes data to every member row.
		UpdateMemberInfo(0, GangMenberChangeType.Update);
	}

	private void OnMaxGangMemberNumChange()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		UpdateMemberCount();
	}

	private void OnGangLevelChange()
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		UpdateGangNameAndLevel();
		UpdateGangLevelExp();
	}

	private void OnGangAttributeChange(GangAttribute type)
	{
		if (!_selfOpenClosePanel.IsOpened)
		{
			return;
		}
		// Of all attribute changes, only gang experience redraws the experience bar.
		if (type != GangAttribute.GangExp)
		{
			return;
		}
		UpdateGangLevelExp();
	}
}

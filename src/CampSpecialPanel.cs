/*
 * The top-level special-camp window, which ties the tabs, the sub panels and the camp manager
 * together. Opening reads the entrance type from the open parameter and initialises the main tabs.
 * A main tab selection initialises the sub tab, and a sub tab selection opens the matching entry
 * of campSubPanelList and records the current groups. Manager events keep the open view current:
 * activity changes rebuild tabs, and a changed entry updates the sub panel when it belongs to the
 * shown groups. Reward results play character showcases one after another on a timer before the
 * reward panel appears. Tab and manager handlers return early while the panel is not open.
 */
using UnityEngine;

public class CampSpecialPanel : MonoBehaviour
{
	public OpenClosePanel overNoticePanel;

	public CampBasePanel[] campSubPanelList;

	public UIButton HelpButton;

	public UILabel tailtleLabel;

	public CampMainTab mainTab;

	public CampSubTab subTab;

	private CampBasePanel _curSubPanel;

	private OpenClosePanel _openClosePanel;

	private TimerEvent _characterShowTimer;

	private int _characterShowIndex;

	public float characterShowTime = 3f;

	private RewardPanel _rewardPanel;

	private int _curMainGroup;

	private int _curSubGroup;

	private CampEntranceType _entranceType;

	private void Awake()
	{
		if (mainTab == null || subTab == null || overNoticePanel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogError("CampPanel component not bind!");
			}
		}
		_openClosePanel = GetComponent<OpenClosePanel>();
		// Every open-start, tab and manager subscription made here is removed again in OnDestroy.
		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
		overNoticePanel.OnCloseFinishedEvent += OnOverCloseFinshed;
		mainTab.SelectEvent += OnSelectMainTab;
		subTab.SelectEvent += OnSelectSubTab;
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		campSpecialMgr.OnActivitiesChangeEvent += OnActivitiesRefresh;
		campSpecialMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;
		campSpecialMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged;
		campSpecialMgr.OnDeleteActivityEvent += OnActivityChange;
	}

	private void OnDestroy()
	{
		_rewardPanel = null;
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
		}
		if (overNoticePanel != null)
		{
			overNoticePanel.OnCloseFinishedEvent -= OnOverCloseFinshed;
		}
		mainTab.SelectEvent -= OnSelectMainTab;
		subTab.SelectEvent -= OnSelectSubTab;
		GameManager instance = Singleton<GameManager>.Instance;
		// The manager unsubscriptions are skipped when the GameManager singleton returns null.
		if (instance != null)
		{
			instance.CampSpecialMgr.OnActivitiesChangeEvent -= OnActivitiesRefresh;
			instance.CampSpecialMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
			instance.CampSpecialMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;
			instance.CampSpecialMgr.OnDeleteActivityEvent -= OnActivityChange;
		}
	}

	private void OnPanelOpenStart(object param)
	{
		// Only the low 16 bits of the open parameter carry the entrance type, so 0x20003 yields 3.
		// The parameter must be a boxed int, or the cast throws.
		_entranceType = (CampEntranceType)((int)param & 0xFFFF);
		tailtleLabel.text = LanUtil.GetLanStr(101586);
		HelpButton.transform.gameObject.SetActive(false);
		InitMainTab();
	}

	private void InitMainTab()
	{
		Debug.LogWarning("2222222222222222222222222222222222222222");
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		int defaultMainGroup = campSpecialMgr.GetDefaultMainGroup(_entranceType);
		Debug.LogWarning(defaultMainGroup + "                defaultType");
		// A default main group of zero means there is nothing to show, so the over notice opens.
		// When it finishes closing, OnOverCloseFinshed closes this panel too.
		if (defaultMainGroup != 0)
		{
			mainTab.Init(defaultMainGroup, _entranceType);
			return;
		}
		Debug.LogWarning("1111111111111111111111111111111111");
		overNoticePanel.Open();
	}

	private void OnOverCloseFinshed()
	{
		_openClosePanel.Close();
	}

	private void OnActivitiesRefresh()
	{
		if (_openClosePanel.IsOpened)
		{
			InitMainTab();
		}
	}

	private void OnSingleCampVoChanged(CampVoExtend campVo)
	{
		// Only changes to the groups currently on screen reach the sub panel; the reward markers
		// on both tab rows are refreshed with it.
		if (_openClosePanel.IsOpened && campVo.MainGroup == _curMainGroup && campVo.SubGroup == _curSubGroup)
		{
			_curSubPanel.UpdateInfo(campVo);
			mainTab.UpdateRewardState();
			subTab.UpdateRewardState();
		}
	}

	private void OnActivityChange(CampTypeExtend type)
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		MainCampExtend mainCampByType = campSpecialMgr.GetMainCampByType(type);
		// If the changed type still has a main camp, only its sub tabs are rebuilt. Otherwise the
		// whole main tab row is reinitialised, which can end in the over notice.
		if (mainCampByType != null)
		{
			subTab.Init(mainCampByType.group, false);
		}
		else
		{
			InitMainTab();
		}
	}

	private void OnActivityRewardItems()
	{
		if (!_openClosePanel.IsOpened)
		{
			return;
		}
		// A showcase still running from an earlier reward result is cancelled before this one
		// starts.
		if (_characterShowTimer != null)
		{
			_characterShowTimer.Cancel();
			_characterShowTimer = null;
		}
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		System.Collections.Generic.List<SoulPieceInfo> showCharacters = campSpecialMgr.ShowCharacters;
		if (showCharacters.Count > 0)
		{
			// Characters are shown first, starting from index 0. The reward panel follows the last
			// one, or opens at once when there are none.
			ShowCharacterItem(0);
		}
		else
		{
			ShowAllReward();
		}
	}

	private void ShowCharacterItem(int index)
	{
		_characterShowIndex = index;
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		System.Collections.Generic.List<SoulPieceInfo> showCharacters = campSpecialMgr.ShowCharacters;
		SoulPieceInfo item = showCharacters[index];
		Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterShowingPanel, false, item);
		if (_characterShowTimer != null)
		{
			_characterShowTimer.Cancel();
			_characterShowTimer = null;
		}
		// Each character stays up for characterShowTime seconds of unscaled time. The timer is
		// replaced on every step, so only one is ever pending.
		_characterShowTimer = Singleton<TimerEventMgr>.Instance.Add(characterShowTime, OnNextCharacterShow, TimeType.Unscaled);
	}

	private void ShowAllReward()
	{
		UIManager instance = Singleton<UIManager>.Instance;
		if (!instance.OpenPanel(PanelType.RewardPanel))
		{
			// If the reward panel cannot be opened, nothing is shown. The RewardPanel component is
			// looked up once and then reused from _rewardPanel.
			return;
		}
		if (_rewardPanel == null)
		{
			OpenClosePanel panel = instance.GetPanel(PanelType.RewardPanel);
			if (panel != null)
			{
				_rewardPanel = panel.GetComponent<RewardPanel>();
			}
		}
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		_rewardPanel.UpdateReward(campSpecialMgr.RewardItems, null);
	}

	private void OnNextCharacterShow()
	{
		if (_characterShowTimer != null)
		{
			_characterShowTimer.Cancel();
			_characterShowTimer = null;
		}
		Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterShowingPanel);
		CampSpecialMgr campSpecialMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
		System.Collections.Generic.List<SoulPieceInfo> showCharacters = campSpecialMgr.ShowCharacters;
		// After the last character (index 2 of 3, for example) the reward panel follows; otherwise
		// the next index is shown.
		if (_characterShowIndex == showCharacters.Count - 1)
		{
			ShowAllReward();
		}
		else
		{
			ShowCharacterItem(_characterShowIndex + 1);
		}
	}

	private void OnSelectMainTab(int mainGroup, bool isResetSubTab)
	{
		if (_openClosePanel.IsOpened)
		{
			subTab.Init(mainGroup, isResetSubTab);
		}
	}

	private void OnSelectSubTab(int mainGroup, int subGroup, CampSubPanelType panelType)
	{
		if (_openClosePanel.IsOpened)
		{
			UpdateCurSubPanel(mainGroup, subGroup, panelType);
		}
	}

	private void UpdateCurSubPanel(int mainGroup, int subGroup, CampSubPanelType panelType)
	{
		_curMainGroup = mainGroup;
		_curSubGroup = subGroup;
		// The previous sub panel is closed before a new one opens, even when the same panel is
		// chosen again.
		if (_curSubPanel != null)
		{
			_curSubPanel.ClosePanel();
		}
		CampBasePanel campBasePanel = null;
		// The loop does not stop at the first match, so if two sub panels report the same type,
		// the later one is used.
		for (int i = 0; i < campSubPanelList.Length; i++)
		{
			CampBasePanel subPanel = campSubPanelList[i];
			if (subPanel.SubPanelType == panelType)
			{
				campBasePanel = subPanel;
			}
		}
		if (campBasePanel != null)
		{
			_curSubPanel = campBasePanel;
			// Opening comes before Init; the multiple reward list, for one, ignores wrap callbacks
			// while it is not open.
			_curSubPanel.OpenPanel();
			_curSubPanel.Init(mainGroup, subGroup);
		}
		else if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Can't find campSubPanelType:{0}", panelType));
		}
	}

	public void ClosePanel()
	{
		// Closing goes through the main scene UI manager under PanelType.CampPanel, and is skipped
		// when that manager is absent.
		MainSceneUIManager instance = SceneSingleton<MainSceneUIManager>.Instance;
		if (instance != null)
		{
			instance.ClosePanel(PanelType.CampPanel);
		}
	}
}

/*
 * Runs the camp activity window. On open, the low bits of the open parameter give the entrance
 * type. That type sets the title and button visibility and picks the default main group. With no
 * main group, the over notice opens, and closing it closes this panel. Selecting a main tab
 * rebuilds the sub tabs, and selecting a sub tab opens the matching entry of campSubPanelList.
 * CampMgr events refresh tabs and the current sub panel, but only while the panel is open. A
 * reward event first plays each character in CampMgr.ShowCharacters on a timer, then opens the
 * reward panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampPanel : MonoBehaviour {
    public OpenClosePanel overNoticePanel;
    public OpenClosePanel cdKeyPanel;
    public UIButton btnCDKEY;

    /// <summary>
    /// Candidate sub panels; UpdateCurSubPanel opens the one whose SubPanelType equals the type
    /// passed by the sub tab.
    /// </summary>
    public CampBasePanel[] campSubPanelList;

    /// <summary>
    /// Seconds each character stays on screen before the next step, counted by a timer on unscaled
    /// time.
    /// </summary>
    public float characterShowTime = 3f;

    public UIButton HelpButton;

    public UILabel tailtleLabel;

    public CampMainTab mainTab;
    public CampSubTab subTab;

    /// <summary>
    /// Sub panel now open. It is closed before another is chosen and is the target of
    /// OnSingleCampVoChanged.
    /// </summary>
    private CampBasePanel _curSubPanel;
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Pending showcase step. It is cancelled and cleared before any new step is scheduled, so at
    /// most one is active.
    /// </summary>
    private TimerEvent _characterShowTimer;
    /// <summary>
    /// Position in CampMgr.ShowCharacters of the character now shown; OnNextCharacterShow compares
    /// it with the last index.
    /// </summary>
    private int _characterShowIndex;

    private RewardPanel _rewardPanel;


    /// <summary>
    /// Groups of the shown sub panel, used to filter which CampVo changes reach it.
    /// </summary>
    private int _curMainGroup;
    private int _curSubGroup;
    private CampEntranceType _entranceType;

    private void Awake() {
        // The check only logs when Global.DEBUG is set; Awake still goes on to use every
        // reference.
        if (mainTab == null || subTab == null || overNoticePanel == null || cdKeyPanel==null || btnCDKEY==null) {
            if (Global.DEBUG) {
                Debug.LogError("CampPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        overNoticePanel.OnCloseFinishedEvent += OnOverCloseFinshed;

        EventDelegate.Add(btnCDKEY.onClick, OpenCDKEYPanel);

        mainTab.SelectEvent += OnSelectMainTab;
        subTab.SelectEvent += OnSelectSubTab;

        // Every subscription made here is paired with a removal in OnDestroy.
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.OnActivitiesChangeEvent += OnActivitiesRefresh;
        campMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;
        campMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged;
        campMgr.OnActivityChangeEvent += OnActivityChange;
    }


    private void OnDestroy() {
        _rewardPanel = null;

        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if (overNoticePanel != null) {
            overNoticePanel.OnCloseFinishedEvent -= OnOverCloseFinshed;
        }

        mainTab.SelectEvent -= OnSelectMainTab;
        subTab.SelectEvent -= OnSelectSubTab;

        // CampMgr handlers are only removed when the GameManager instance is still non-null.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesRefresh;
            gameMgr.CampMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
            gameMgr.CampMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;
            gameMgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
        }
    }


    private void OnPanelOpenStart(object param) {
        // Only the low 16 bits become the entrance type: a parameter of 0x00020003 yields 3, and
        // the upper bits are not read here.
        _entranceType = (CampEntranceType)((int)param & 0xffff);

        // Old-player entrance hides the CD key button and shows help; every other type does the
        // reverse, each with its own title text.
        if (_entranceType == CampEntranceType.OldPlayer) {
            tailtleLabel.text = LanUtil.GetLanStr(101587);
            btnCDKEY.transform.gameObject.SetActive(false);
            HelpButton.transform.gameObject.SetActive(true);
        } else {
            tailtleLabel.text = LanUtil.GetLanStr(101586);
            btnCDKEY.transform.gameObject.SetActive(true);
            HelpButton.transform.gameObject.SetActive(false);

        }
        InitMainTab();
    }


    private void InitMainTab() {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        // A main group of 0 means there is nothing to show for this entrance, so the over notice
        // opens, and OnOverCloseFinshed later closes the whole panel.
        int mainGroup = campMgr.GetDefaultMainGroup(_entranceType);
        if (mainGroup != 0) {
            mainTab.Init(mainGroup, _entranceType);
        } else {
            overNoticePanel.Open();
        }
    }



    private void OnOverCloseFinshed() {
        _openClosePanel.Close();
    }

    private void OpenCDKEYPanel() {
        cdKeyPanel.Open();
    }



    private void OnActivitiesRefresh() {
        // While closed, nothing is rebuilt; OnPanelOpenStart rebuilds the tabs on the next open.
        if (!_openClosePanel.IsOpened) {
            return;
        }
        InitMainTab();
    }

    private void OnSingleCampVoChanged(CampVo campVo) {
        // Only a change to the exact camp on display updates the sub panel; both tabs then refresh
        // their reward markers.
        if (!_openClosePanel.IsOpened || campVo.MainGroup != _curMainGroup || campVo.SubGroup != _curSubGroup) {
            return;
        }

        _curSubPanel.UpdateInfo(campVo);
        mainTab.UpdateRewardState();
        subTab.UpdateRewardState();
    }


    private void OnActivityChange(CampType type) {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        // If the changed type still has a main camp, only its sub tabs are rebuilt, passing false
        // for the reset flag; otherwise the main tabs are rebuilt from the default group.
        MainCamp mainCamp = campMgr.GetMainCampByType(type);
        if (mainCamp != null) {
            subTab.Init(mainCamp.group, false);
        } else {
            InitMainTab();
        }
    }


    private void OnActivityRewardItems() {
        if (!_openClosePanel.IsOpened) {
            return;
        }

        // A running showcase is stopped so a new reward event restarts the sequence from index 0.
        if (_characterShowTimer != null) {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }

        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        List<SoulPieceInfo> allShowCharacters = campMgr.ShowCharacters;
        if (allShowCharacters.Count > 0) {	//if not empty, show the character animation first
            ShowCharacterItem(0);
        } else {
            ShowAllReward();
        }
    }


    /// <summary>
    /// Chain: ShowCharacterItem(0) schedules OnNextCharacterShow, which closes the showcase and
    /// calls ShowCharacterItem(1), and so on, until the last index leads to ShowAllReward. With 3
    /// characters and 3 seconds, the reward panel opens after about 9 seconds.
    /// </summary>
    private void ShowCharacterItem(int index) {
        _characterShowIndex = index;

        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        List<SoulPieceInfo> allShowCharacters = campMgr.ShowCharacters;
        SoulPieceInfo info = allShowCharacters[index];
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterShowingPanel, false, info);
        if (_characterShowTimer != null) {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }
        _characterShowTimer = Singleton<TimerEventMgr>.Instance.Add(characterShowTime, OnNextCharacterShow, TimeType.Unscaled);
    }


    private void ShowAllReward() {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The RewardPanel component is looked up once and cached; its items are reset from
        // CampMgr.RewardItems on each call where OpenPanel returns true.
        if (uiMgr.OpenPanel(PanelType.RewardPanel)) {
            if (_rewardPanel == null) {
                OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                if (panel != null) {
                    _rewardPanel = panel.GetComponent<RewardPanel>();
                }
            }
            CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
            _rewardPanel.UpdateReward(campMgr.RewardItems);
        }
    }



    private void OnNextCharacterShow() {
        if (_characterShowTimer != null) {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }

        // The current showcase closes before either the next one or the reward panel opens.
        Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterShowingPanel, false);
        
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        List<SoulPieceInfo> allShowCharacters = campMgr.ShowCharacters;
        if (_characterShowIndex == allShowCharacters.Count - 1) {
            ShowAllReward();
        } else {
            ShowCharacterItem(_characterShowIndex + 1);
        }
    }





    private void OnSelectMainTab(int mainGroup, bool isResetSubTab) {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        // The flag from the main tab is passed on unchanged and tells the sub tab whether to reset
        // its selection.
        subTab.Init(mainGroup, isResetSubTab);
    }


    private void OnSelectSubTab(int mainGroup, int subGroup, CampSubPanelType panelType) {
        if (!_openClosePanel.IsOpened) {
            return;
        }
        UpdateCurSubPanel(mainGroup, subGroup, panelType);
    }


    private void UpdateCurSubPanel(int mainGroup, int subGroup, CampSubPanelType panelType) {
        // Groups are stored before the lookup, so later CampVo filtering uses the new selection.
        _curMainGroup = mainGroup;
        _curSubGroup = subGroup;
        
        if (_curSubPanel != null) {
            _curSubPanel.ClosePanel();
        }

        CampBasePanel sel = null;
        // The loop does not stop at a match, so with duplicate types the last matching entry is
        // used.
        for (int i = 0; i < campSubPanelList.Length; i++) {
            CampBasePanel item = campSubPanelList[i];
            if (item.SubPanelType == panelType) {
                sel = item;
            }
        }

        if (sel != null) {
            _curSubPanel = sel;
            // The panel is opened before Init; CampRankingPanel's row callback does nothing unless
            // its panel reports opened.
            _curSubPanel.OpenPanel();
            _curSubPanel.Init(mainGroup, subGroup);
        } else {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Can't find campSubPanelType:{0}", panelType));
            }
        }
    }




    public void ClosePanel() {
        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Does nothing when no MainSceneUIManager exists in the scene.
        if (mainUIMgr != null) {
            mainUIMgr.ClosePanel(PanelType.CampPanel);
        }
    }
}

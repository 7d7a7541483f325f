/*
 * Drives the special camp window. On open, it picks a default main group from CampSpecialMgr for
 * the entrance type; the main tab, sub tab and matching sub-panel are then filled through a chain
 * of select events. Manager events refresh the tabs, update the shown sub-panel, or play reward
 * results, and each handler returns early unless the window is open. Reward results show each
 * character in turn on a timer, then one reward panel lists all items. UpdateCurSubPanel records
 * the current groups that OnSingleCampVoChanged checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterStageAndGoldPanel : MonoBehaviour
{
    public OpenClosePanel overNoticePanel;
    public OpenClosePanel cdKeyPanel;
    public UIButton btnCDKEY;
    public CampBasePanel[] campSubPanelList;
    public UIButton HelpButton;
    public UILabel tailtleLabel;

    public CampSpecialMainTab mainTab;
    public CampSpecialSubTab subTab;

    private CampBasePanel _curSubPanel;
    private OpenClosePanel _openClosePanel;

    private TimerEvent _characterShowTimer;
    private int _characterShowIndex;
    public float characterShowTime = 3.0f;
    private RewardPanel _rewardPanel;
    private int _curMainGroup;
    private int _curSubGroup;

    private CampEntranceType _entranceType;

    private void Awake()
    {
        if (mainTab == null || subTab == null || overNoticePanel == null || cdKeyPanel == null || btnCDKEY == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("CampPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Opening runs OnPanelOpenStart, then InitMainTab. The main tab's SelectEvent reaches
        // OnSelectMainTab and subTab.Init, and the sub tab's SelectEvent reaches OnSelectSubTab
        // and finally UpdateCurSubPanel.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        // When the over notice finishes closing, this window closes too.
        overNoticePanel.OnCloseFinishedEvent += OnOverCloseFinshed;
        EventDelegate.Add(btnCDKEY.onClick, OpenCDKEYPanel);
        mainTab.SelectEvent += OnSelectMainTab;
        subTab.SelectEvent += OnSelectSubTab;

        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campMgr.OnActivitiesChangeEvent += OnActivitiesRefresh;
        campMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;
        campMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged;

        campMgr.OnDeleteActivityEvent+=OnActivityChange;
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

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr!=null)
        {
            gameMgr.CampSpecialMgr.OnActivitiesChangeEvent -= OnActivitiesRefresh;
            gameMgr.CampSpecialMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
            gameMgr.CampSpecialMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;

            gameMgr.CampSpecialMgr.OnDeleteActivityEvent -= OnActivityChange;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // Only the low 16 bits of the open parameter form the entrance type; for example,
        // 0x00020003 gives 3.
        _entranceType = (CampEntranceType)((int)param & 0x0000FFFF);
        btnCDKEY.transform.gameObject.SetActive(false);
        HelpButton.transform.gameObject.SetActive(true);
        InitMainTab();
    }

    private void InitMainTab()
    {
        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        int defaultMainGroup = campMgr.GetDefaultMainGroup(_entranceType);
        // A zero default group means nothing is available for this entrance, so the over notice
        // opens instead of the tabs.
        if (defaultMainGroup != 0)
        {
            mainTab.Init(defaultMainGroup,_entranceType, false);
        }
        else
        {
            overNoticePanel.Open();
        }
    }

    private void OnOverCloseFinshed()
    {
        _openClosePanel.Close();
    }

    private void OpenCDKEYPanel()
    {
        cdKeyPanel.Open();
    }

    private void OnActivitiesRefresh()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        InitMainTab();
    }

    private void OnSingleCampVoChanged(CampVoExtend campVo)
    {
        if (!_openClosePanel.IsOpened
            || campVo.MainGroup != _curMainGroup || campVo.SubGroup != _curSubGroup)
        {
            return;
        }
        _curSubPanel.UpdateInfo(campVo);
        mainTab.UpdateRewardState();
        subTab.UpdateRewardState();
    }

    private void OnActivityChange(CampTypeExtend type)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        
        // Every other activity type is ignored here.
        if (type != CampTypeExtend.CharacterPower && type != CampTypeExtend.CharacterPowerRecharge)
        {
            return;            
        }

        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        MainCampExtend main = campMgr.GetMainCampByType(type);
        // If a main camp of this type still exists, its sub tabs are rebuilt without reset, so the
        // current sub tab stays selected when present. Otherwise the main tabs are rebuilt from
        // the default group.
        if (main != null)
        {
            subTab.Init(main.group, false);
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

        // A new batch cancels any character sequence still running before starting over.
        if (_characterShowTimer != null)
        {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }

        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;

        List<SoulPieceInfo> characters = campMgr.ShowCharacters;
        // With characters to show, the sequence starts at index 0; with none, the reward panel
        // opens directly.
        if (characters.Count > 0)
        {
         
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
        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        List<SoulPieceInfo> characters = campMgr.ShowCharacters;
        SoulPieceInfo characterItemInfo = characters[index];
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterShowingPanel, false,characterItemInfo);

        if (_characterShowTimer != null)
        {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }
        // After characterShowTime seconds of unscaled time, OnNextCharacterShow closes this
        // character and moves on. With 3 characters, indices 0, 1 and 2 are shown before the
        // reward panel.
        _characterShowTimer = Singleton<TimerEventMgr>.Instance.Add(characterShowTime,OnNextCharacterShow,TimeType.Unscaled);
    }

    private void ShowAllReward()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        bool isOpen = uiMgr.OpenPanel(PanelType.RewardPanel, false);

        if (isOpen)
        {
            // The RewardPanel component is looked up once, on the first successful open, and then
            // reused.
            if (_rewardPanel == null)
            {
                OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
                if (panel != null)
                {
                    _rewardPanel = panel.GetComponent<RewardPanel>();
                }
            }

            CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
            _rewardPanel.UpdateReward(campMgr.RewardItems);
        }
    }

    private void OnNextCharacterShow()
    {
        if (_characterShowTimer != null)
        {
            _characterShowTimer.Cancel();
            _characterShowTimer = null;
        }
        Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterShowingPanel);

        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        List<SoulPieceInfo> characters = campMgr.ShowCharacters;

        // Reaching the last index ends the sequence and opens the reward panel.
        if (_characterShowIndex == characters.Count - 1)
        {
            ShowAllReward();
        }
        else
        {
            ShowCharacterItem(_characterShowIndex+1);
        }
    }

    private void OnSelectMainTab(int mainGroup, bool isResetSubTab)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        subTab.Init(mainGroup, isResetSubTab);
    }

    private void OnSelectSubTab(int mainGroup, int subGroup, CampSubPanelType panelType)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateCurSubPanel(mainGroup, subGroup, panelType);
    }

    private void UpdateCurSubPanel(int mainGroup, int subGroup, CampSubPanelType panelType)
    {
        _curMainGroup = mainGroup;
        _curSubGroup = subGroup;

        if (_curSubPanel != null)
        {
            // The previous sub-panel is closed even when no replacement is found below.
            _curSubPanel.ClosePanel();
        }


        CampBasePanel subPanel = null;
        for (int i = 0; i < campSubPanelList.Length; i++)
        {
            CampBasePanel panel = campSubPanelList[i];
            // The loop has no break, so if several panels share a type, the last one in the array
            // is used.
            if (panel.SubPanelType == panelType)
            {
                subPanel = panel;
            }
        }
        if (subPanel != null)
        {
            _curSubPanel = subPanel;
            _curSubPanel.OpenPanel();
            _curSubPanel.Init(mainGroup, subGroup);
        }
        else
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("Can't find campSubPanelType:{0}", panelType));
            }
        }
    }

    public void ClosePanel()
    {
        MainSceneUIManager uiMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (uiMgr != null)
        {
            uiMgr.ClosePanel(PanelType.CampSpecilPanel);
        }
    }
}

/*
 * Controls the main arena screen. On each opening it checks the manager's season slot. When the
 * slot is not closed, it requests rank info, shows the select or search sub-panel depending on
 * whether an opponent exists, and shows one of the two back buttons. When it is closed, it shows
 * an alert whose answer closes the whole panel. The manager's events are handled only while the
 * panel is opened. When a time slot ends, every listed sub-panel is closed and the preparation and
 * tips panels are opened.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsPanel : MonoBehaviour 
{
    public UIButton btnHome;
    public UIButton btnGrandingReward;
    public OpenClosePanel searchOpponentPanel;
    public OpenClosePanel selectOpponentPanel;
    public OpenClosePanel preparationPanel;
    public WarriorsSetButton btnBackPreseason;
    public WarriorsSetButton btnBackPlayOff;

    private OpenClosePanel _openClosePanel;
    public float delayShowOpponent = 1f;
    /// <summary>
    /// Executed as soon as a requested opponent arrives, before the delayed select panel opens.
    /// </summary>
    public EventDelegate onGetOpponent = new EventDelegate();
    public EventDelegate onGetTimesReward = new EventDelegate();
    public List<OpenClosePanel> panelList = new List<OpenClosePanel>(); 

    private void Awake()
    {
        // A missing binding is only logged; the subscriptions below still run.
        if (btnHome == null || btnGrandingReward == null || searchOpponentPanel == null || selectOpponentPanel == null || btnBackPreseason == null || btnBackPlayOff == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("WarriorsPanel component not bind!");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnGrandingReward.onClick, OnOpenGrandingRewardPanel);

        // Subscribed in Awake rather than on open, so these handlers also fire while the panel is
        // hidden, which is why each one checks IsOpened.
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        mgr.InfoChangedEvent += OnWarriorsInfoChanged;
        mgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
        mgr.TimeSlotChangedOverEvent += OnTimeOut;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        // The manager events are removed only when the GameManager instance still exists.
        GameManager instance = Singleton<GameManager>.Instance;
        if (instance != null)
        {
            WarriorsMgr mgr = instance.WarriorsMgr;
            mgr.InfoChangedEvent -= OnWarriorsInfoChanged;
            mgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
            mgr.TimeSlotChangedOverEvent -= OnTimeOut;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        WarriorsMgr.TimeSlot curState = Singleton<GameManager>.Instance.WarriorsMgr.CurrentSeason;
        if (curState != WarriorsMgr.TimeSlot.Closed)
        {
            Singleton<GameManager>.Instance.WarriorsMgr.OnReqRankInfo();
            InitOpponetState();
            UpdateBtnInfo();
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(4617), OnDataWrong);
        }
    }

    #region WarriorsInfoChanged
    private void OnWarriorsInfoChanged()
    {
        if (_openClosePanel.IsOpened == false)
            return;

        UpdateBtnInfo();
    }

    private void UpdateBtnInfo()
    {
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        bool isPreseason = mgr.IsInPreseasonGames;

        // Exactly one of the two back buttons is visible, and only that one is refreshed.
        btnBackPreseason.gameObject.SetActive(isPreseason);
        btnBackPlayOff.gameObject.SetActive(!isPreseason);
        if(isPreseason)
        {
            btnBackPreseason.UpdateBtnInfo();
        }
        else
        {
            btnBackPlayOff.UpdateBtnInfo();
        }
    }
    #endregion

    #region Opponent
    private void InitOpponetState()
    {
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        bool hasOpppent = mgr.HasOpponent;
        if (hasOpppent)
        {
            OpenSelectOpponentPanel();
        }
        else
        {
            OpenSearchOpponentPanel();
        }
    }

    private void OnOpponentInfoReceived(bool isRequestOpponent)
    {
        if (_openClosePanel.IsOpened == false)
            return;

        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        bool hasData = mgr.HasOpponent;
        // Only a requested opponent that actually arrived counts. The select panel opens after
        // delayShowOpponent seconds of unscaled time, while onGetOpponent runs at once.
        if (hasData && isRequestOpponent)
        {
            Singleton<TimerEventMgr>.Instance.Add(delayShowOpponent, OpenSelectOpponentPanel, TimeType.Unscaled);
            onGetOpponent.Execute();
        }
    }

    /// <summary>
    /// The select and search sub-panels are kept mutually exclusive by opening one and closing the
    /// other.
    /// </summary>
    private void OpenSelectOpponentPanel()
    {
        selectOpponentPanel.OpenPanel();
        searchOpponentPanel.ClosePanel();
    }

    private void OpenSearchOpponentPanel()
    {
        searchOpponentPanel.OpenPanel();
        selectOpponentPanel.ClosePanel();
    }

    /// <summary>
    /// The alert's answer is ignored; any response closes the panel.
    /// </summary>
    private void OnDataWrong(bool yesOrNo)
    {
        OnOpenMainPanel();
    }
    #endregion

    #region PanelMethods
    private void OnOpenMainPanel()
    {
        // When there is no main-scene UI manager instance, nothing happens.
        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainUIMgr != null)
        {
            mainUIMgr.ClosePanel(PanelType.WarriorsPanel);
        }
    }

    private void OnOpenGrandingRewardPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.WarriorsGrandingRewardPanel);
    }
    #endregion

    private void OnTimeOut()
    {
        if (_openClosePanel.IsOpened == false)
            return;

        for (int i = 0; i < panelList.Count;i++ )
        {
            if(panelList[i].IsOpened)
            {
                // Only sub-panels that are currently open are closed.
                panelList[i].Close(false);
            }
        }
        preparationPanel.OpenPanel();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.WarriorsTipsPanel);
    }
}

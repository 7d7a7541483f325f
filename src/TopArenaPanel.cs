/*
 * Drives the top arena main screen. On open it picks the search or select opponent sub-panel,
 * refreshes the win-count treasure box and requests the total-win reward. It listens to three
 * TopArenaMgr events (arena info changed, opponent received, win-count reward), and each handler
 * ignores the event while the panel is closed. A found opponent opens the select panel after a
 * delay, and a granted reward opens the shared reward panel. The buttons close the screen, open
 * the records or grading reward panels, or tell how many more wins the treasure needs.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaPanel : MonoBehaviour
{
    public UIButton btnHome;
    public UIButton btnRecords;
    public UIButton btnGrandingReward;
    public OpenClosePanel searchOpponentPanel;
    public OpenClosePanel selectOpponentPanel;

    public GameObject treasureBox;
    public GameObject treasureBoxGot;

    public UIButton btnTreasure;   

    public UILabel labelTreasureState;
    public UISprite treasureProgress;

    OpenClosePanel _openClosePanel;

    /// <summary>
    /// Delay in seconds between a found opponent and opening the select panel, scheduled with
    /// TimeType.Unscaled.
    /// </summary>
    public float delayShowOpponent = 1.0f;

    /// <summary>
    /// Inspector hooks that fire when a requested opponent is found and when the win-count reward
    /// arrives.
    /// </summary>
    public EventDelegate onGetOpponent = new EventDelegate();
    public EventDelegate onGetTimesReward = new EventDelegate();

    void Awake()
    {
        if (btnHome == null || btnRecords == null || btnGrandingReward == null
            || searchOpponentPanel == null || selectOpponentPanel == null 
            || treasureBox == null || treasureBoxGot == null || btnTreasure == null 
            || labelTreasureState == null || treasureProgress == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnRecords.onClick, OnOpenRecordsPanel);
        EventDelegate.Add(btnGrandingReward.onClick, OnOpenGrandingRewardPanel);
        EventDelegate.Add(btnTreasure.onClick, OnTreasureClick);

        // The manager events are subscribed in Awake, not on open, so they also arrive while the
        // panel is closed; each handler filters them with IsOpened.
        TopArenaMgr mgr = Singleton<GameManager>.Instance.TopArenaMgr;
        mgr.TopArenaInfoChangedEvent += OnTopArenaInfoChanged;
        mgr.OpponentInfoReceivedEvent += OnOpponentInfoReceived;
        mgr.TotalWinTimesRewardEvent += OnTotalWinTimesReward;
    }


    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        // The manager unsubscribe is skipped when no GameManager instance is returned.
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.TopArenaInfoChangedEvent -= OnTopArenaInfoChanged;
            gameMgr.TopArenaMgr.OpponentInfoReceivedEvent -= OnOpponentInfoReceived;
            gameMgr.TopArenaMgr.TotalWinTimesRewardEvent -= OnTotalWinTimesReward;
        }
    }

    void OnPanelOpenStart(object param)
    {
        InitOpponetState();
        UpdateTreasureInfo();
        Singleton<GameManager>.Instance.TopArenaMgr.RequestTotalWinTimesReward();
    }

    void OnTopArenaInfoChanged() {

        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateTreasureInfo();
        
    }

    void UpdateTreasureInfo() {
        TopArenaMgr mgr = Singleton<GameManager>.Instance.TopArenaMgr;
        bool isReceived = mgr.IsReceivedTotalWinTimesReward;
        treasureBoxGot.SetActive(isReceived);
        treasureBox.SetActive(!isReceived);

        int condition = TopArenaMgr.GetTopArenaSetting().AwardCondition;
        // Once the reward is received, the fixed text is shown and the progress bar is left
        // unchanged. Otherwise, with 3 wins and a condition of 10, the text is formatted with 3
        // and 10 and the bar fills to 0.3. The float cast keeps the fraction; integer division
        // would give 0.
        labelTreasureState.text = isReceived ? LanUtil.GetLanStr(6811) : string.Format(LanUtil.GetLanStr(1004), mgr.TotalWinTimes, condition);
        if (!isReceived)
        {
            treasureProgress.fillAmount = mgr.TotalWinTimes / (float)condition;  
        }   
    }

    void InitOpponetState() {
        bool isFound = Singleton<GameManager>.Instance.TopArenaMgr.HasOpponent;
        if (isFound)
        {
            OpenSelectOpponentPanel();
        }
        else
        {
            OpenSearchOpponentPanel();
        }
    }
    
    void OnOpponentInfoReceived(bool isRequestOpponent) {

        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        bool isFound = Singleton<GameManager>.Instance.TopArenaMgr.HasOpponent;

        // Only a reply to an explicit opponent request switches panels. The search panel stays up
        // until the timer fires, while onGetOpponent runs at once, before the delay.
        if (isFound && isRequestOpponent)
        {
            Singleton<TimerEventMgr>.Instance.Add(delayShowOpponent, OpenSelectOpponentPanel, TimeType.Unscaled);
            onGetOpponent.Execute();
        }
    }

    void OpenSelectOpponentPanel() {
        selectOpponentPanel.OpenPanel();
        searchOpponentPanel.ClosePanel();
    }

    void OpenSearchOpponentPanel() {
        searchOpponentPanel.OpenPanel();
        selectOpponentPanel.ClosePanel();
    }

    /// <summary>
    /// The home button closes this panel through the scene's main UI manager, if one is found.
    /// </summary>
    void OnOpenMainPanel() {
        MainSceneUIManager mainMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainMgr != null)
        {
            mainMgr.ClosePanel(PanelType.TopArenaPanel);
        }
    }

    void OnOpenRecordsPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaRecordsPanel,false);
    }

    void OnOpenGrandingRewardPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaGrandingRewardPanel,false);
    }

    void OnTotalWinTimesReward(System.Collections.Generic.List<ItemInfo> rewardList) {

        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        onGetTimesReward.Execute();

        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The reward contents are filled only when OpenPanel reports success; the treasure box is
        // refreshed either way.
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
        {
            OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel reward = rewardPanel.GetComponent<RewardPanel>();
            reward.UpdateReward(rewardList, null, null, false);
        }

        UpdateTreasureInfo();
    }

    void OnTreasureClick() {
        TopArenaMgr mgr = Singleton<GameManager>.Instance.TopArenaMgr;
        int condition = TopArenaMgr.GetTopArenaSetting().AwardCondition;
        // A click at or above the condition does nothing here. With 7 wins and a condition of 10,
        // the tip is formatted with 3.
        if (mgr.TotalWinTimes < condition)
        {
            string content = string.Format(LanUtil.GetLanStr(104504), condition - mgr.TotalWinTimes);
            Singleton<AlertMgr>.Instance.OpenSimpleTips(content);
        }
    }
}

/*
 * Runs the crush activity screen. It wires the home and score-exchange buttons. On each open start
 * it fills the camp sub-panel and labels from the crush manager, then asks the game item to
 * refresh its map. It listens to crush and camp manager events for the whole life of the
 * component, and most handlers return early unless the panel is currently opened. Open and close
 * events from the crush manager toggle isClose, which is mirrored into the game item. A close
 * while the panel is visible raises a notice whose callback leads home.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrushPanel : MonoBehaviour
{

    public UIButton scoreExchange;
    public UIButton homeBtn;
    public OpenClosePanel _openClosePanel;
    public OpenClosePanel scorePanel;
    public CampBasePanel campPanel;
    public UILabel campDurationLabel;
    public UILabel campRuleLabel;

    public CrushGameItem game;

    /// <summary>
    /// Mirrors the crush activity's closed state. Every change is pushed through game.SetIsClose so
    /// the game item and this panel agree.
    /// </summary>
    private bool isClose = false;

    #region Unity_Function
    /// <summary>
    /// The null check only logs, and only in debug builds. It does not stop the subscriptions
    /// below, which OnDestroy later removes.
    /// </summary>
    void Awake()
    {
        if (_openClosePanel == null || scoreExchange == null || homeBtn == null
            || scorePanel == null || campPanel == null || campDurationLabel == null
            || campRuleLabel == null || game == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CrushPanel component not bind!");
            }
        }

        EventDelegate.Add(homeBtn.onClick, OnClickHome);
        EventDelegate.Add(scoreExchange.onClick, OnScoreExchange);

        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        CrushMgr crushMgr = gameMgr.CrushMgr;
        crushMgr.OnRewardItemShowEvent += OnRewardItemShow;        
        crushMgr.OnPopExchangeResultEvent += OnPopExchangeResult;
        crushMgr.OnCrushCloseEvent += OnCrushClose;
        crushMgr.OnCrushOpenEvent += OnCrushOpen;
        gameMgr.CampMgr.SingleCampVoChangedEvent += OnSingleCampVoChanged;
        gameMgr.CampMgr.OnActivityRewardItemsEvent += OnActivityRewardItems;

        isClose = false;
        game.SetIsClose(isClose);
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Removes the six manager subscriptions made in Awake. The button handlers and
        // OnOpenStartEvent are not removed here.
        if (gameMgr != null)
        {
            gameMgr.CrushMgr.OnRewardItemShowEvent -= OnRewardItemShow;
            gameMgr.CrushMgr.OnPopExchangeResultEvent -= OnPopExchangeResult; 
            gameMgr.CrushMgr.OnCrushCloseEvent -= OnCrushClose;
            gameMgr.CrushMgr.OnCrushOpenEvent -= OnCrushOpen;
            gameMgr.CampMgr.SingleCampVoChangedEvent -= OnSingleCampVoChanged;
            gameMgr.CampMgr.OnActivityRewardItemsEvent -= OnActivityRewardItems;
        }
    }

    #endregion

    #region D

    #endregion

    #region Event_Function

    /// <summary>
    /// Only a transition from closed to open does anything, so repeated open events leave the game
    /// item untouched.
    /// </summary>
    void OnCrushOpen()
    {
        if (!isClose)
            return;
        
        isClose = false;
        game.SetIsClose(isClose);
    }

    /// <summary>
    /// Marks the activity closed even when the panel is hidden. Only a visible panel shows the
    /// notice, whose callback leads to OnClickHome.
    /// </summary>
    void OnCrushClose()
    {
        isClose = true;
        game.SetIsClose(isClose);

        if (!_openClosePanel.IsOpened)
            return;
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(4373), OnOkClosePanel);
    }

    /// <summary>
    /// The reply value is ignored: any answer to the closing notice leaves the panel.
    /// </summary>
    void OnOkClosePanel(bool isOK)
    {
        OnClickHome();
    }

    /// <summary>
    /// Leaving is refused while the game item reports a swap-boom in progress, so both the home
    /// button and the closing notice do nothing at that time.
    /// </summary>
    void OnClickHome()
    {
        if (game.IsInSwapBoom)
            return;
            
        MainSceneUIManager msui = SceneSingleton<MainSceneUIManager>.Instance;
        if (msui != null)
            msui.ClosePanel(PanelType.CrushPanel);
    }

    /// <summary>
    /// Runs on every open start. The camp sub-panel is re-initialised from the current entrance
    /// type, and the duration and rule texts are reloaded before the map refresh.
    /// </summary>
    void OnPanelOpenStart(object param)
    {
        campPanel.OpenPanel();

        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        campPanel.Init(crushMgr.EntranceType);
        campDurationLabel.text = crushMgr.DurationStr;
        campRuleLabel.text = crushMgr.RuleStr;

        game.OnCrushMapUpdate();
    }

    /// <summary>
    /// Camp updates that arrive while the panel is closed are dropped, and the next open start
    /// re-inits campPanel instead.
    /// </summary>
    void OnSingleCampVoChanged(CampVo campVo)
    {
        if (!_openClosePanel.IsOpened)
            return;
        campPanel.UpdateInfo(campVo);
    }

    void OnScoreExchange()
    {
        scorePanel.OpenPanel();
    }

    void initValue()
    {
    }
    #endregion

    #region Request_Data
    #endregion
    /// <summary>
    /// Shows the camp manager's stored reward items in the shared reward panel. The items are only
    /// filled in when OpenPanel returns true.
    /// </summary>
    private void OnActivityRewardItems()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UIManager uimgr = Singleton<UIManager>.Instance;
        if (uimgr.OpenPanel(PanelType.RewardPanel, false))
        {
            OpenClosePanel rewardOpenClose = uimgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = rewardOpenClose.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(Singleton<GameManager>.Instance.CampMgr.RewardItems);
        }
    }

        /// <summary>
        /// Same flow as OnActivityRewardItems, except the list comes from the crush manager's event
        /// argument.
        /// </summary>
        void OnRewardItemShow(List<ItemInfo> list)
    {
        if (!_openClosePanel.IsOpened)
            return;
            
        UIManager uimgr = Singleton<UIManager>.Instance;
        if (uimgr.OpenPanel(PanelType.RewardPanel, false))
        {
            OpenClosePanel rewardOpenClose = uimgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = rewardOpenClose.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(list);
        }
    }

    /// <summary>
    /// Maps each failed exchange result to a localized tip. OK and any other value show nothing.
    /// </summary>
    void OnPopExchangeResult(CrushMgr.ExChangeResult result)
    {
        if (!_openClosePanel.IsOpened)
            return;

        if (result == CrushMgr.ExChangeResult.SourceLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(104002));
        }
        else if (result == CrushMgr.ExChangeResult.CountMax)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2307));
        }
        else if (result == CrushMgr.ExChangeResult.SourceLessAndMaxLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101110));
        }
        else if (result == CrushMgr.ExChangeResult.IdError)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2202));
        }
    }
}

/*
 * Coordinates the spring panel's sub-panels. Opening this panel shows spaChosePanel and resets the
 * scene. Closing the chose panel opens spaLuckyPanel, and btnReturn goes back from lucky to chose.
 * When HotSpringMgr reports a successful bath while IsTakingBath holds, both sub-panels close,
 * spaScene plays, and after spaTime unscaled seconds the mask and confirmPanel appear. Closing
 * confirmPanel exits the spring, reopens spaLuckyPanel and resets the scene. The return,
 * sub-panel-close and bath handlers return early while this panel is closed.
 */
using UnityEngine;

/// <summary>
/// 汤泉的运作流程：
/// 第一步
/// 打开SPA选项面板
/// 第二步
/// 允许选择方式并跳转下一步
/// 第三步
/// 选择完成后显示中间Panel
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class HotSpringPrePanel : MonoBehaviour {
    public UIButton btnHome;
    public UIButton btnReturn;
    public SpaConfirmPanel confirm;
    public SpaScene spaScene;
    public UISprite mask;

    public OpenClosePanel spaChosePanel;
    public OpenClosePanel spaLuckyPanel;
    public OpenClosePanel confirmPanel;

    /// <summary>
    /// Seconds of unscaled time between the bath animation starting and the confirm panel
    /// appearing.
    /// </summary>
    public float spaTime = 2f;

    private OpenClosePanel _openClosePanel;
    
    /// <summary>
    /// Subscriptions are made here, after _openClosePanel is fetched, because SubscribeEvent
    /// attaches to it.
    /// </summary>
    private void Start() {
        if (btnHome == null || mask == null || confirm == null || spaScene == null ||
            spaChosePanel == null || spaLuckyPanel==null || btnReturn==null || confirmPanel==null) {
            if (Global.DEBUG) {
                Debug.LogError("HotSpringPrePanel component not bind !");
            }
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        if (_openClosePanel == null && Global.DEBUG) {
            Debug.LogError("(HotSpringPanel)Component Error: OpenClosePanel should be added.");
        }
        SubscribeEvent();
    }

    private void OnDestroy() {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr) {
            gameMgr.HotSpringMgr.OnTakingBathSuccessEvent -= OnTakingBathSuccess;
        }
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;

        }
        if (spaChosePanel != null) {
            spaChosePanel.OnCloseStartEvent -= OnChosePanelClose;
        }
        if (confirmPanel != null) {
            confirmPanel.OnCloseStartEvent -= OnConfirmPanelClose;
        }
    }
    private void SubscribeEvent() {
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnReturn.onClick, OnReturnClick);
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        HotSpringMgr gameMgr = Singleton<GameManager>.Instance.HotSpringMgr;
        gameMgr.OnTakingBathSuccessEvent += OnTakingBathSuccess;
        spaChosePanel.OnCloseStartEvent += OnChosePanelClose;
        confirmPanel.OnCloseStartEvent += OnConfirmPanelClose;
     }
	private void OnConfirmPanelClose() {
        if(IsPanelClose()) {
            return;
        }

        Singleton<GameManager>.Instance.HotSpringMgr.ExitSpring();
        spaLuckyPanel.OpenPanel();
        ResetSpa();
    }
    private void OnChosePanelClose() {
        if (IsPanelClose()) {
            return;
        }
        spaLuckyPanel.Open();
    }
    private void OnReturnClick() {
        if (IsPanelClose()) {
            return;
        }

        spaLuckyPanel.ClosePanel();
        spaChosePanel.OpenPanel();
    }
    /// <summary>
    /// Runs from the TimerEventMgr callback; the mask is shown here and hidden again by ResetSpa.
    /// </summary>
    private void ShowConfirmPanel() {
        mask.gameObject.SetActive(true);
        confirmPanel.OpenPanel();
    }
    /// <summary>
    /// Nothing happens when IsTakingBath is false, even though the success event arrived.
    /// </summary>
    private void OnTakingBathSuccess(bool isCombinationReward) {
        if (IsPanelClose()) {
            return;
        }
        bool isTakingBath = Singleton<GameManager>.Instance.HotSpringMgr.IsTakingBath;
        if (isTakingBath) {
            spaChosePanel.ClosePanel();
            spaLuckyPanel.ClosePanel();
            spaScene.Play(true);
            Singleton<TimerEventMgr>.Instance.Add(spaTime, ShowConfirmPanel, TimeType.Unscaled);
            
        }
    }

    private void OnPanelStartOpen(object param) {
        spaChosePanel.OpenPanel();
        ResetSpa();
    }
    private bool IsPanelClose() {
        return !_openClosePanel.IsOpened;

    }
    /// <summary>
    /// Stops the scene animation and hides the mask, returning to the pre-bath look.
    /// </summary>
    private void ResetSpa() {
        spaScene.Play(false);
        mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// The home button closes this panel through MainSceneUIManager, if one exists in the scene.
    /// </summary>
    private void OnOpenMainPanel() {
        MainSceneUIManager manager = SceneSingleton<MainSceneUIManager>.Instance;
        if (manager != null) {
            manager.ClosePanel(PanelType.HotSpringPrePanel);
        }
    }
}

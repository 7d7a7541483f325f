/*
 * Hosts the gang screen and picks one of two sub-panels: gang details when the player has a gang,
 * otherwise the join panel. Opening requests the joinable gang list when the player has no gang,
 * then picks the sub-panel. Gang detail changes and quitting the gang repeat that choice while the
 * panel is open. The contribution object is shown only together with the detail sub-panel.
 */
using UnityEngine;

/// <summary>
/// 帮派主面板,用来管理详细信息面板和加入帮派面板的现实转换
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangMainPanel : MonoBehaviour
{
    #region 属性定义

    /// <summary>
    /// 贡献度根结点
    /// </summary>
    public GameObject contributonObj;

    /// <summary>
    /// 自身的面板控制器
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;

    #endregion

    #region MonoBehaviour 回调

    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        // 绑定检查
        if (contributonObj == null)
        {
            if (Global.DEBUG)
            {
                // On a missing binding the panel subscribes to nothing.
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        // 当该面板打开时
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        // Opening is the point where the sub-panel choice is first made.
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        // 帮派信息变化
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Both gang events lead to UpdatePanelState, which re-checks HasGang.
        gangMgr.OnGangDetailChangeEvent += UpdatePanelState;
        gangMgr.OnQuitGangEvent += OnQuitGang;
    }

    /// <summary>
    /// 析构
    /// </summary>
    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (null != gameManager)
        {
            gameManager.GangMgr.OnGangDetailChangeEvent -= UpdatePanelState;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }
    }

    #endregion

    #region 功能回调

    /// <summary>
    /// 当该面板打开时回调
    /// </summary>
    /// <param name="param"></param>
    private void OnPanelStartOpen(System.Object param)
    {
        GangManager manager = Singleton<GameManager>.Instance.GangMgr;

        // 没有加入帮派时,请求帮派列表
        if (!manager.HasGang)
        {
            // The joinable gang list is requested only when the player has no gang, before the
            // join sub-panel is shown.
            manager.GangJoinMgr.RequestJoinableGangList(false);
        }

        // 展示合适的子面板
        UpdatePanelState();
    }

    /// <summary>
    /// 打开帮派详细子面板
    /// </summary>
    public void OpenGangDetailPanel()
    {
        // 显示贡献度
        this.contributonObj.SetActive(true);
        UIManager uiManager = Singleton<UIManager>.Instance;
        // The join panel is closed before the detail panel opens, so only one sub-panel is
        // visible.
        uiManager.ClosePanel(PanelType.GangJoinPanel, false);
        uiManager.OpenPanel(PanelType.GangDetailPanel, false, null);
    }

    /// <summary>
    /// 打开加入帮派子面板
    /// </summary>
    public void OpenJoinGangPanel()
    {
        // 隐藏贡献度
        this.contributonObj.SetActive(false);

        // 开启本面板
        UIManager uiManager = Singleton<UIManager>.Instance;
        // This mirrors OpenGangDetailPanel: the detail panel closes first, then the join panel
        // opens.
        uiManager.ClosePanel(PanelType.GangDetailPanel, false);
        uiManager.OpenPanel(PanelType.GangJoinPanel, false, null);
    }

    /// <summary>
    /// 退出帮派响应
    /// </summary>
    /// <param name="gangId">退出的帮派id</param>
    private void OnQuitGang(long gangId)
    {
        // The panel state is derived again from HasGang; the quit gang's id is not needed for
        // that.
        UpdatePanelState();
    }

    /// <summary>
    /// 更新本面板状态
    /// </summary>
    private void UpdatePanelState()
    {
        // Nothing is switched while the panel is closed; OnPanelStartOpen makes the choice on the
        // next opening.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        // Sub-panels are switched only while the main level is active; in any other level the call
        // returns without changes.
        if (!Singleton<LevelManager>.Instance.IsMainLevel)
        {
            return;
        }

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // HasGang alone decides which sub-panel is shown.
        if (gangMgr.HasGang)
        {
            // 打开帮派详细面板
            OpenGangDetailPanel();
        }
        else
        {
            // 打开加入帮派面板
            OpenJoinGangPanel();
        }
    }

    #endregion

    #region 场景控制

    /// <summary>
    /// 是否隐藏其他玩家
    /// </summary>
    private bool isHide = false;

    private void OnShowFriendBtn()
    {
        isHide = !isHide;
        SceneSingleton<GangHomeSceneManager>.Instance.HideOtherPlayer(isHide);
    }
    
    private void OnChatBtnClick()
    {
        MainSceneUIManager.OpenMainPanelFunction(PanelType.ChatPanel, ChatChannel.Gang);
    }

    private void OnSmallGoClick(GameObject go) 
    {
        OnChatBtnClick();
    }

    private void OnQuitBtnClick()
    {
        Singleton<LevelManager>.Instance.StartLevel("Main", false);
    }

    #endregion
}

/*
 * Shows the connection-lost panel, driven by LoginManager's drop and reconnect-finished events. A
 * drop first sets the panel type, and the CurPanelType setter rewrites the button and message
 * labels. The drop then shows either the connecting view during automatic reconnection or the
 * confirm view, and opens the panel. Depending on the type, the confirm button either asks
 * LoginManager to reconnect or just closes the panel. A successful reconnect closes the panel, and
 * a failed one switches to the confirm view.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ReconnectPanel : MonoBehaviour
{
    public enum ReconnectPanelType
    {
        None,
        Reconnect,
        Disconnect,
    }

    public Transform connectingPanel;
    public Transform reconnectPanel;

    public UIButton confirmBtn;     // 重连／退出登入 按钮  
    public UILabel confirmBtnLabel;     // 重连／退出登入 按钮文本
    public UILabel failMessageLabel;    // 中断信息文本
    public UILabel connectingLabel;     // 重连警示语文本

    public bool alwaysShowConnectPanel; // 是否一直显示连接过程，否则显示中断消息时可直接按Esc退出连接过程

    // 本Panel OpenClose组件
    private OpenClosePanel _selfOpenClose;
    /// <summary>
    /// Keeps the drop's onlyShowNotice flag, so a failed reconnect picks the same panel type.
    /// </summary>
    private bool _onlyShowNotice;
    // Panel状态，决定UI显示内容
    private ReconnectPanelType _curPanelType;

    void Awake()
    {
        if (connectingPanel == null ||
            reconnectPanel == null ||
            confirmBtn == null ||
            confirmBtnLabel == null ||
            failMessageLabel == null ||
            connectingLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Component not bind properly!");
            }

            return;
        }

        // 准备获取Openclose组件
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        LoginManager loginManager = LoginManager.Instance;
        loginManager.OnNetDropedEvent += OnNetDroped;
        loginManager.OnFinishReconnectEvent += OnFinishReconnect;

        EventDelegate.Add(confirmBtn.onClick, OnConfirmed);

        // Init covers a drop that happened before this panel existed. If LoginManager is already
        // reconnecting, the panel opens in the connecting view straight away.
        Init();
    }

    void OnDestroy()
    {
        // 移除Panel的OpenCLosed组件可能存在的事件绑定
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
        }

        // 移除LoginManager的可能存在的事件绑定
        LoginManager loginManager = LoginManager.Instance;
        if (loginManager != null)
        {
            loginManager.OnNetDropedEvent -= OnNetDroped;
            loginManager.OnFinishReconnectEvent -= OnFinishReconnect;
        }
    }

    private void Init()
    {
        LoginManager loginManager = LoginManager.Instance;
        if (loginManager.IsReconnecting) // 自动重连状态
        {
            OnNetDroped(Singleton<UnityNetWork>.Instance.FailedToSendMessageCount > 0 , true, false);
        }
    }

    

    private void OnPanelStartOpen(object param)
    {

    }

    #region UI响应事件
    // 刷新Panel显示内容（重连/断线
    private ReconnectPanelType CurPanelType
    {
        get
        {
            return _curPanelType;
        }
        // Setting the type always rebuilds the labels, so assign through this property rather than
        // through _curPanelType.
        set
        {
            _curPanelType = value;
            InitPanel();
        }
    }

    // 初始化Panel显示内容（重连/断线（包括文字那些
    private void InitPanel()
    {
        // The None type leaves the labels as they are.
        switch (CurPanelType)
        {
            case ReconnectPanelType.Reconnect:
                confirmBtnLabel.text = LanUtil.GetLanStr(5606);
                failMessageLabel.text = LanUtil.GetLanStr(5607);
                connectingLabel.text = LanUtil.GetLanStr(5617);
                break;
            case ReconnectPanelType.Disconnect:
                confirmBtnLabel.text = LanUtil.GetLanStr(5612);
                failMessageLabel.text = LanUtil.GetLanStr(5613);
                connectingLabel.text = LanUtil.GetLanStr(5617);
                break;
            default:
                break;
        }
    }
    private void OnConfirmed()
    {
        // A Reconnect type retries the connection; a Disconnect type only closes the panel.
        switch (CurPanelType)
        {
            case ReconnectPanelType.Reconnect:
            Reconnect();
                break;
            case ReconnectPanelType.Disconnect:
            _selfOpenClose.Close(false);
                break;
            default:
                break;
        }
    }

    // 掉线回调
    private void OnNetDroped(bool hasFailedToSendMsg, bool isAutoReconnect, bool onlyShowNotice)
    {
        _onlyShowNotice = onlyShowNotice;
        // Disconnect is chosen only for a notice-only drop without auto reconnect. For example,
        // isAutoReconnect false with onlyShowNotice true gives Disconnect, and any auto reconnect
        // gives Reconnect.
        CurPanelType = (!isAutoReconnect && _onlyShowNotice) ? ReconnectPanelType.Disconnect : ReconnectPanelType.Reconnect;
        // The connecting view shows during auto reconnect; otherwise the confirm view shows.
        UpdatePanel(isAutoReconnect);
        _selfOpenClose.Open(false);
    }

    private void UpdatePanel(bool isConnecting)
    {
        connectingPanel.gameObject.SetActive(isConnecting);
        reconnectPanel.gameObject.SetActive(!isConnecting);
    }

    private void OnFinishReconnect(bool isSuccess)
    {
        // Results that arrive while the panel is closed are ignored.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }
        if (isSuccess)
        {
            _selfOpenClose.Close(false);
        }
        else
        {
            // On failure the confirm view shows, with the type implied by the stored notice flag.
            CurPanelType = _onlyShowNotice? ReconnectPanelType.Disconnect : ReconnectPanelType.Reconnect;
            UpdatePanel(false);
        }
    }

    // 发起重连
    private void Reconnect()
    {
        LoginManager.Instance.Reconnect();
    }
    #endregion
}

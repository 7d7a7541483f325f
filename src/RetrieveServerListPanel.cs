/*
 * Opens a blocking panel when LoginManager reports an empty server list, and retries fetching it.
 * A confirm click arms a budget of maxRetryCount requests and shows the connecting view. Each
 * empty result then schedules another request, at least reconnectRetryDelay seconds after the
 * previous one, until the budget runs out and the confirm view returns. A non-empty list closes
 * the panel.
 */
using UnityEngine;


[RequireComponent(typeof(OpenClosePanel))]
public class RetrieveServerListPanel : MonoBehaviour
{
    public Transform connectingPanel;
    public Transform reconnectPanel;

    public UIButton confirmBtn;     // 重连／退出登入 按钮  
    public UILabel confirmBtnLabel;     // 重连／退出登入 按钮文本
    public UILabel failMessageLabel;    // 中断信息文本
    public UILabel connectingLabel;     // 重连警示语文本

    /// <summary>
    /// Requests made per confirm click. With 3, the click sends one request and up to two retries
    /// follow.
    /// </summary>
    public int maxRetryCount = 3;
    public int reconnectRetryDelay = 1; //每两次尝试连接相隔的时间

    private OpenClosePanel _selfOpenClose; // 本Panel OpenClose组件
    /// <summary>
    /// Requests still allowed in the current round; it is zero before any click.
    /// </summary>
    private int _triedCount;
    private TimerEvent _timerEvent;

    /// <summary>
    /// Unscaled time of the last request, used to space out the retries.
    /// </summary>
    private float _lastTriedTime;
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
        LoginManager loginManager = LoginManager.Instance;
        loginManager.OnServerListChangeEvent += OnServerListChanged;

        EventDelegate.Add(confirmBtn.onClick, OnConfirmed);

        Init();
    }

    void OnDestroy()
    {
        // 移除LoginManager的可能存在的事件绑定
        LoginManager loginManager = LoginManager.Instance;
        if (loginManager != null)
        {
            loginManager.OnServerListChangeEvent -= OnServerListChanged;
        }
    }

    private void Init()
    {
        LoginManager loginManager = LoginManager.Instance;
        System.Collections.Generic.List<ServerGroupInfo> groups = loginManager.ServerList;
        
        //如果闲置状态时，有可能会丢失 OnServerListChanged，因此此处做下检查
        if (groups.Count == 0 && !loginManager.IsDownloadingServerList)
        {
            OnServerListChanged();
        }
    }

    private void InitPanel()
    {
        confirmBtnLabel.text = LanUtil.GetLanStr(5608);
        failMessageLabel.text = LanUtil.GetLanStr(5609);
        connectingLabel.text = LanUtil.GetLanStr(5618);
    }

    private void OnConfirmed()
    {
        OnGetServerListClick();
    }

    // 服务器列表空了，表示无法获取服务器列表
    private void OnServerListChanged()
    {
        System.Collections.Generic.List<ServerGroupInfo> serverInfo = Singleton<LoginManager>.Instance.ServerList;
        if (serverInfo.Count == 0) // 服务器列表空了
        {
            InitPanel();
            _selfOpenClose.Open(false);
            // While budget remains, another request is queued and the connecting view stays up.
            if (_triedCount > 0)
            {
                if (_timerEvent != null)
                {
                    // A pending retry is cancelled first, so only one request is ever queued.
                    Singleton<TimerEventMgr>.Instance.Cancel(_timerEvent);
                    _timerEvent = null;
                }
                // Waits out whatever remains of the delay. With a delay of 1 and 0.3 seconds since
                // the last request, the wait is 0.7; after more than 1 second, the wait is 0.
                float waitTime = Mathf.Max((reconnectRetryDelay - (Time.unscaledTime - _lastTriedTime)), (float)0);
                _timerEvent = Singleton<TimerEventMgr>.Instance.Add(waitTime, RequestGameServerList, TimeType.Unscaled);

            }
            else
            {
                // When the budget is spent or was never armed, the confirm view shows so the user
                // can try again.
                reconnectPanel.gameObject.SetActive(true);
                connectingPanel.gameObject.SetActive(false);
            }
        }
        else//服务器列表取到
        {
            _selfOpenClose.Close(false);
        }
    }

    //点击重新获取服务器列表
    private void OnGetServerListClick()
    {
        connectingPanel.gameObject.SetActive(true);
        reconnectPanel.gameObject.SetActive(false);
        // Every click resets the budget, so each click gets a full round of requests.
        _triedCount = maxRetryCount;
        RequestGameServerList();
    }

    private void RequestGameServerList()
    {
        // The handle is cleared because this call is either the timer firing or a fresh click.
        _timerEvent = null;
        _triedCount--;
        _lastTriedTime = Time.unscaledTime;
        LoginManager.Instance.GetServerList();
    }
}

/*
 * Drives the login screen in two layouts: a username/password form with guest and server-list
 * buttons when no platform is set, and a platform layout with quick-login, start, switch-account
 * and server-list buttons for one specific channel label. Awake wires the buttons and subscribes
 * to the panel's open events and to LoginManager's state, server, result and login-check events,
 * and OnDestroy removes those subscriptions. Opening the panel refreshes the server name, the
 * version text and the platform button visibility. Once opening finishes, a delayed automatic
 * platform login may be scheduled. Login requests go through LoginManager, whose events then
 * update this panel, show alerts, or hand off to the server list or player creation panels.
 */
using System;
using UnityEngine;
using GameUpdate;

[RequireComponent(typeof(OpenClosePanel))]
public class LoginPanel : MonoBehaviour
{
    // 自动登录延迟时间
    public const float DELAY_AUTO_LOGIN = 2.5f;

    public LoginMainPanel loginMainPanel;

    public GameObject normalLoginPanel;
    public UIInput userName;
    public UIInput passWord;
    public UIButton loginButton;
    public UIButton browseServerButton;
    public UIButton quickStartBtn;
    public UILabel currentServer;
    public UILabel gameVersionLabel;

    public GameObject platformLoginPanel;
    public UIButton quickSDKBtn;
    public UIButton startGameBtnPlatform;
    public UIButton switchAccountBtnPlatform;
    public UIButton browseServerBtnPlatform;
    public UILabel currentServerPlatform;
    public UILabel currentServerPlatformId;

    public OpenClosePanel platformLoginCheckPanel;

    /// <summary>
    /// Minimum seconds between accepted start-game clicks. With 4.0, a click accepted at 10.0 makes
    /// a click at 12.5 do nothing, and the next click at 14.2 or later is accepted.
    /// </summary>
    public float restoreCanStartGame = 4.0f;
    /// <summary>
    /// Realtime of the last accepted start click. Both start-game handlers share it, so each one
    /// debounces against the other.
    /// </summary>
    public float _lastClickTime;

    private TimerEvent _timerEvent = null;                // 延时自动登陆事件（定时器）
    /// <summary>
    /// Pending one-second timer that opens the platform login wait panel. It is cancelled whenever
    /// a new login-check event arrives.
    /// </summary>
    private TimerEvent _checkTimer = null;

    // 本Panel OpenClose组件
    private OpenClosePanel _selfOpenClose;

    void Awake()
    {
        // Any missing binding stops Awake here, so no buttons are wired, no events are subscribed
        // and _selfOpenClose stays null.
        if (loginButton == null ||
            userName == null ||
            passWord == null ||
            browseServerButton == null ||
            quickStartBtn == null ||
            gameVersionLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(" LoginPanel component not bind!");
            }
            return;
        }

        if (loginMainPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Login panel not bind!");
            }

            return;
        }

        if (PlatformUtil.platform != PlatformUtil.Platform.NONE)
        {
            // Only this exact channel label gets the platform layout wired here. Any other
            // platform leaves both layouts as authored and is logged in by DelayAutoPlatformLogin
            // instead.
            if (PlatformUtil.GetChannelLabel() == "pf_android_quicksdk_fr_tw")
            {
                EventDelegate.Add(quickSDKBtn.onClick, OnQuickLogin);
                EventDelegate.Add(startGameBtnPlatform.onClick, OnPlatformGameStart);
                EventDelegate.Add(browseServerBtnPlatform.onClick, BrowseServer);
                EventDelegate.Add(switchAccountBtnPlatform.onClick, SwitchAccount);
                platformLoginPanel.SetActive(true);
                normalLoginPanel.SetActive(false);
                // The start button stays hidden until a PlatformLoginSuccess state swaps it in for
                // the quick-login button.
                startGameBtnPlatform.gameObject.SetActive(false);
            }
        }
        else
        {
            EventDelegate.Add(loginButton.onClick, OnNormalLogin);
            EventDelegate.Add(browseServerButton.onClick, BrowseServer);
            EventDelegate.Add(quickStartBtn.onClick, OnNormalGuestLogin);

            platformLoginPanel.SetActive(false);
            normalLoginPanel.SetActive(true);
        }

        // 准备获取Openclose组件
        _selfOpenClose = GetComponent<OpenClosePanel>();
        // These handlers are removed again in OnDestroy, so a destroyed panel is not called back
        // by the panel component or LoginManager.
        _selfOpenClose.OnOpenStartEvent += OnPanelOpen;
        _selfOpenClose.OnOpenFinishedEvent += OnPanelOpenFinish;
        LoginManager loginManager = LoginManager.Instance;
        loginManager.OnLoginStateChangedEvent += OnLoginStateChanged;
        loginManager.OnCurrentServerChangeEvent += OnCurrentServerChange;
        loginManager.OnLoginResultEvent += OnLoginResult;
        loginManager.OnPlatformLoginCheckEvent += OnPlatformLoginCheck;
    }

    void OnDestroy()
    {
        // 移除Panel的OpenCLosed组件可能存在的事件绑定
        if (_selfOpenClose != null)
        {
            // _selfOpenClose is null when Awake returned early, which is why it is checked before
            // unsubscribing.
            _selfOpenClose.OnOpenStartEvent -= OnPanelOpen;
            _selfOpenClose.OnOpenFinishedEvent -= OnPanelOpenFinish;
        }

        // 移除LoginManager的可能存在的事件绑定
        LoginManager loginManager = LoginManager.Instance;
        if (loginManager != null)
        {
            loginManager.OnLoginStateChangedEvent -= OnLoginStateChanged;
            loginManager.OnCurrentServerChangeEvent -= OnCurrentServerChange;
            loginManager.OnLoginResultEvent -= OnLoginResult;
            loginManager.OnPlatformLoginCheckEvent -= OnPlatformLoginCheck;
        }
    }


    void Start()
    {
        // Start runs after Awake, so the cached account is filled in whichever layout was chosen.
        InitCachedAccount();
    }

    private void OnPanelOpen(object param)
    {
        // Called when opening starts, so labels and buttons are refreshed before the panel counts
        // as opened.
        UpdateCurrentServer();
        UpdateCurrentGameVersion();
        UpdateBrowseServerEnable();

    }

    private void OnPanelOpenFinish()
    {
        DelayAutoPlatformLogin();
    }

    #region UI响应回调
    private void UpdateCurrentServer()
    {
        LoginManager loginManager = Singleton<LoginManager>.Instance;

        // Each label is optional, and every label is left untouched while no current server is
        // set.
        if (currentServer != null && loginManager.CurServer != null)
        {
            currentServer.text = loginManager.CurServer.name;
        }

        if (currentServerPlatform != null && loginManager.CurServer != null)
        {
            currentServerPlatform.text = loginManager.CurServer.name;

        }

        if (currentServerPlatformId != null && loginManager.CurServer != null)
        {
            // Localized string 53 serves as a format string, with the server id as its first
            // argument.
            currentServerPlatformId.text = string.Format(LanUtil.GetLanStr(53), loginManager.CurServer.id);
        }
    }

    private void UpdateCurrentGameVersion()
    {
        string version = Singleton<GameManager>.Instance.gameVersion;
        // The code shows F when Global.mono_load_dll_path equals "fail", N when no resource info
        // exists for Assembly-CSharp.dll, and otherwise that resource's version. For example, game
        // version 1.2 with an entry versioned 7 shows Ver:1.2 and then Code:7 on a second line.
        string versionCode = "F";
        if (Global.mono_load_dll_path != "fail")
        {
            IResource mRes = Singleton<ResourceManagerImpl>.Instance.GetResourceFileInfo("Assembly-CSharp.dll");
            versionCode = mRes == null ? "N" : mRes.Version;
        }

        gameVersionLabel.text = string.Format("Ver:{0}\nCode:{1}", version, versionCode);
    }

    private void OnLoginStateChanged(LoginState loginState)
    {
        // Relies on the LoginState values: both success states run OnLoginSuccess, and every state
        // change then refreshes the browse and switch-account buttons.
        switch (loginState)
        {
            case LoginState.LoginSuccessNoPlayer:
            case LoginState.LoginSuccess:
                OnLoginSuccess();
                break;
            case LoginState.PlatformLoginSuccess:
                // Only the channel that uses the manual start button swaps the quick-login button
                // for it here.
                if (PlatformUtil.GetChannelLabel() == "pf_android_quicksdk_fr_tw")
                {
                    EnableAllavoGameStart();
                }
                break;
            default:
                break;
        }
        UpdateBrowseServerEnable();
    }

    private void OnCurrentServerChange()
    {
        // Updates are skipped while the panel is closed, because OnPanelOpen refreshes the server
        // on the next open.
        if (_selfOpenClose.IsOpened)
        {
            UpdateCurrentServer();
        }
    }

    private void InitCachedAccount()
    {
        // Prefills both inputs from the last account LoginManager holds.
        LoginManager loginManager = Singleton<LoginManager>.Instance;
        AccountServerInfo accountInfo = loginManager.LastAccountInfo;    // 需要预读的玩家名
        userName.value = accountInfo.userId;
        passWord.value = accountInfo.password;
    }

    // 常规账号登入按钮
    private void OnNormalLogin()
    {
        string account = userName.value;
        string password = passWord.value;

        // Nothing happens, and no message is shown, when either field is empty.
        if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
        {
            return;
        }

        NormalLogin(account, password);
    }
    // 游客登入按钮（临时）
    private void OnNormalGuestLogin()
    {
        Singleton<LoginManager>.Instance.GuestLogin();
    }

    // 平台腾讯Q登入
    private void OnTencentQQLogin()
    {
        PlatformLogin("QQ");
    }

    // 腾讯平台微信登入按钮
    private void OnTencentWeChatLogin()
    {
        PlatformLogin("Wechat");
    }

    // 快速登入
    private void OnQuickLogin()
    {
        PlatformLogin("Quick");
    }

    private void OnSwitchAccount()
    {
    }

    private void OnPlatformGameStart()
    {
        LoginManager loginManager = LoginManager.Instance;
        // Banned results reject the click before the debounce check, so they do not move
        // _lastClickTime.
        if (!CheckForbiddenStartResult())
        {
            return;
        }
        float time = Time.realtimeSinceStartup;
        if (time - _lastClickTime < restoreCanStartGame)
        {
            return;
        }
        _lastClickTime = time;
        LoginState state = loginManager.State;
        if (Global.LOG)
        {
            Debug.Log("On Game Start click state: "+state);
        }
        // Relies on LoginState ordering. Any state before PlatformLogining starts a platform login
        // with an empty parameter first; later states ask LoginManager to start the game.
        if (state < LoginState.PlatformLogining)
        {
            PlatformLogin(string.Empty);
        }
        else
        {
            LoginManager.Instance.PlatformGameStart();
        }
    }

    private void OnAllavoPlatformGameStart()
    {
        // From None this handler shows the quick-login button again, and from PlatformLoginSuccess
        // onward it starts the game. States in between only record the click time.
        if (!CheckForbiddenStartResult())
        {
            return;
        }
        float time = Time.realtimeSinceStartup;
        if (time - _lastClickTime < restoreCanStartGame)
        {
            return;
        }
        _lastClickTime = time;
        LoginManager loginManager = LoginManager.Instance;
        LoginState state = loginManager.State;
        if (Global.LOG)
        {
            Debug.Log("On Game Start click state: " + state);
        }
        if (state == LoginState.None)
        {
            EnableAllavoLogin();
        }
        else if (state >= LoginState.PlatformLoginSuccess)
        {
            LoginManager.Instance.PlatformGameStart();
        }
    }

    private void EnableAllavoGameStart()
    {
        // Swaps the quick-login button for the start button once platform login has succeeded.
        quickSDKBtn.gameObject.SetActive(false);
        startGameBtnPlatform.gameObject.SetActive(true);
        DisableTouristBtnAllavo();
    }

    private bool CheckForbiddenStartResult()
    {
        LoginManager loginManager = LoginManager.Instance;
        // Returns false and shows the ban alert when the stored LoginResult is either ban. The
        // alert uses the BannedIp text for both.
        if (loginManager.LoginResult == LoginResult.BannedIp || loginManager.LoginResult == LoginResult.BannedAccount)
        {
            OnLoginResult(LoginResult.BannedIp);
            return false;
        }
        return true;
    }

    private void OnLoginResult(LoginResult loginResult)
    {
        // GameServerLoginSuccess needs no message here. OtherPartLogin asks for confirmation and
        // then calls OnPlatformReLogin, and PlatformLoginSuccess shows a short tip. Every other
        // result opens an alert with a localized string.
        if (loginResult == LoginResult.GameServerLoginSuccess)
        {
            return;
        }
        if (loginResult == LoginResult.OtherPartLogin)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(132050), OnPlatformReLogin);
            return;
        }
        if (loginResult == LoginResult.PlatformLoginSuccess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(132051));
            return;
        }
        // Results without a case below keep this id, so they show the same text as ServerNotOpen.
        int lan = 5619;
        switch (loginResult)
        {
            case LoginResult.ServerNotOpen:
                lan = 5619;
                break;
            case LoginResult.AccountOrPasswordInvalid:
                lan = 5620;
                break;
            case LoginResult.BannedIp:
                lan = 5603;
                break;
            case LoginResult.BannedAccount:
                lan = 5602;
                break;
            case LoginResult.NeedNewVersion:
                lan = 5604;
                break;
            case LoginResult.ExceedMaxPlayerCount:
                lan = 5621;
                break;
            default:
                break;
        }

        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(lan));
    }
    #endregion

    private void NormalLogin(string account, string password)
    {
        LoginManager loginManager = LoginManager.Instance;
        // Repeats the ban check of CheckForbiddenStartResult before the credentials are sent to
        // LoginManager.
        if (loginManager.LoginResult == LoginResult.BannedIp || loginManager.LoginResult == LoginResult.BannedAccount)
        {
            OnLoginResult(LoginResult.BannedIp);
            return;
        }
        loginManager.NormalLogin(account, password);
    }

    private void EnableAllavoLogin()
    {
        // Brings back the quick-login button and hides the start button, so the login step can be
        // redone.
        quickSDKBtn.gameObject.SetActive(true);
        startGameBtnPlatform.gameObject.SetActive(false);
    }

    private void DisableTouristBtnAllavo()
    {
    }

    // 本平台登入事件
    private void PlatformLogin(string param = "")
    {
        // The automatic login and the start button pass an empty parameter; the quick-login button
        // passes Quick.
        LoginManager loginManager = LoginManager.Instance;
        loginManager.PlatformLogin(param);
    }

    // 自动登入
    private void DelayAutoPlatformLogin()
    {
        if (Global.LOG)
        {
            Debug.LogWarning("delay auto login state:" + LoginManager.Instance.State);
        }
        // A login is scheduled only before platform login has succeeded, only on a platform, and
        // only for channels other than the one with the manual quick-login button.
        if (LoginManager.Instance.State < LoginState.PlatformLoginSuccess && PlatformUtil.platform != PlatformUtil.Platform.NONE && PlatformUtil.GetChannelLabel() != "pf_android_quicksdk_fr_tw")
        {
            if (_timerEvent != null)
            {
                // Cancelling the previous timer keeps a repeated open from scheduling two logins.
                _timerEvent.Cancel();
                _timerEvent = null;
            }

            // The input mask stays open for the whole delay, and AutoPlatformLogin closes it after
            // the login request is sent.
            Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
            // Unscaled time keeps the 2.5-second delay independent of Time.timeScale.
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(DELAY_AUTO_LOGIN, AutoPlatformLogin, TimeType.Unscaled);
        }
    }

    private void AutoPlatformLogin()
    {
        PlatformLogin(string.Empty);
        Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel, false);
    }

    private void OnPlatformReLogin(bool yesOrNo)
    {
        if (Global.LOG)
        {
            Debug.LogWarning("login failed re login");
        }

        // The yesOrNo answer is not checked. For the manual quick-login channel the quick button
        // is shown again; other channels run the account switch flow.
        if (PlatformUtil.GetChannelLabel() == "pf_android_quicksdk_fr_tw")
        {
            EnableAllavoLogin();
        }
        else
        {
            LoginManager.Instance.SwtichUserAccount();
        }
    }

    private void OnPlatformLoginCheck(bool isLogining)
    {
        // Every event cancels the pending wait timer first. A login that ends within one second
        // sends its false event before the timer fires, so the wait panel never opens.
        if (_checkTimer != null)
        {
            _checkTimer.Cancel();
            _checkTimer = null;
        }
        if (isLogining)
        {
            if (!platformLoginCheckPanel.IsOpened)
            {
                _checkTimer = Singleton<TimerEventMgr>.Instance.Add(1.0f, DelayOpenWaitPanel, TimeType.Unscaled);
            }
        }
        else
        {
            platformLoginCheckPanel.Close(false);
        }
    }

    private void DelayOpenWaitPanel()
    {
        // Cleared first because this timer has already fired and must not be cancelled later.
        _checkTimer = null;
        platformLoginCheckPanel.Open(false);
    }

    private void OnLoginSuccess()
    {
        LoginManager loginManager = LoginManager.Instance;
        // With no player, this panel closes and the create-player panel opens. With a player,
        // nothing more happens here.
        if (!loginManager.HasPlayer)
        {
            _selfOpenClose.Close(false);
            loginMainPanel.OpenCreatePlayerPanel();
        }
        else
        {
            if (Global.LOG)
            {
                Debug.LogWarning("Login Success");
            }
        }
    }

    private void BrowseServer()
    {
        if (Global.LOG)
        {
            Debug.LogWarning("browseServer click: state" + LoginManager.Instance.State);
        }
        // On a platform, the server list opens only after platform login has succeeded. An empty
        // server list also keeps this panel in place.
        if (PlatformUtil.platform != PlatformUtil.Platform.NONE && LoginManager.Instance.State < LoginState.PlatformLoginSuccess)
        {
            return;
        }

        if (LoginManager.Instance.ServerList.Count == 0)
        {
            return;
        }
        _selfOpenClose.Close(false);
        loginMainPanel.OpenServerListPanel();
    }

    private void SwitchAccount()
    {
        LoginState state = LoginManager.Instance.State;
        if (Global.LOG)
        {
            Debug.Log("switch account click state :"+state);
        }

        // Ignored while a platform login is in progress.
        if (state == LoginState.PlatformLogining)
        {
            return;
        }

        LoginManager.Instance.SwtichUserAccount();
    }

    private void UpdateBrowseServerEnable()
    {
        // Only affects the manual quick-login channel while the panel is open. Both buttons are
        // shown exactly when the state is at least PlatformLoginSuccess.
        if (_selfOpenClose.IsOpened && PlatformUtil.platform != PlatformUtil.Platform.NONE && PlatformUtil.GetChannelLabel() == "pf_android_quicksdk_fr_tw")
        {

            browseServerBtnPlatform.gameObject.SetActive(LoginManager.Instance.State >= LoginState.PlatformLoginSuccess);
            switchAccountBtnPlatform.gameObject.SetActive(LoginManager.Instance.State >= LoginState.PlatformLoginSuccess);
        }
    }

    private void ShowFAQ()
    {
    }
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Net;
using LitJson;

/// <summary>
/// 开始游戏流程：
/// Awake() -> LoadAccount() -> GetServerList() -> [InitCurrentServer()] -> SelectServer
/// -> PlatformLogin() -> [OnLogin()] -> OnHttpLoginResult() -> [InitCurrentServer()] -> Connect()
/// -> [ConnectGameServer()] -> OnConnectedGameServer() -> PlatformGameStart() -> [NormalGameStart()]
/// 
/// 掉线后重连流程：
/// OnNetDroped() -> ReconnectImpl() -> Connect() -> [ConnectGameServer()] -> OnConnectedGameServer()
/// -> ReGameStart()
/// 
/// 注：中括号或置灰部分表示可替换的流程
/// </summary>
public class LoginManager : Singleton<LoginManager>
{
    public struct DeviceInfo
    {
        public string uniqueIdentifier;
        public string deviceModel;
        public string operatingSystem;
        public int systemMemorySize;
    }

    public string lastServerCacheURL;
    public string gameServerURL;
    public string announcementURL;
    public string androidGameServerURL;
    public string androidAnnouncementURL;
    public string tencentGameServerURL;
    public string tencentAnnouncementURL;
    public string iosGameServerURL;
    public string iosAnnouncementURL;
    public string loginServerURL;

    private List<ServerGroupInfo> _groupServerList = new List<ServerGroupInfo>();
    private bool _isOnlyShowSpecialGroup = false;
    private List<ServerInfo> _allServerInfoList = new List<ServerInfo>();

    private ServerInfo _currentServer = null;
    private ServerInfo _lastServer = null;

    private bool _isDownloadingServerList = false;

    private LoginResult _loginResult;
    private bool _isHasPlayer = false;
    private long _accountId = 0;
    private long _roleCreateTime = 0;
    private bool _isCreatePlayerSuccess = false;

    private long _serverStartTime = 0;

    private const int MAX_RECONNECT_COUNT = 2;
    private const float RECONNECT_RETRY_DELAY = 2.0f;

    private int _reconnectCount = 0;
    private float _lastReconnectTime = 0;

    private bool _isAllowRapidLogin = false;
    private bool _isReconnectAutoLogin = false;
    private bool _isHandlingNetDrop = false;
    private bool _isLoginReconnect = false;
    private bool _isAutoReconnectDisabled = false;
         
    private TimerEvent _reconnectCallBack = null;

    private bool _isReconnectLogin = false;
    private bool _isRapidLogin = false;

    private int _loginReceivedMessageCount = 0;
    private int _inGameReceivedMessageCount = 0;

    private LoginState _preState = LoginState.None;
    private LoginState _state = LoginState.None;
    private LoginState _lastState = LoginState.None;

    private string _accountName = string.Empty;
    private string _password = string.Empty;
    private List<string> _cachedAccountsList;

    private bool _isAutoStartGame = true;

    private bool _isInitedCurrentServer = false;

    private string _deviceInfo;

    private string _platformId = string.Empty;
    private string _gangLeaderAccountName = string.Empty;

    private AccountServerInfo _lastAccountServerInfo = new AccountServerInfo();

    private string _announcement = string.Empty;

    public event Callback OnServerListChangeEvent;
    public event Callback OnCurrentServerChangeEvent;

    public event Callback<LoginState> OnLoginStateChangedEvent;
    public event Callback<LoginResult> OnLoginResultEvent;
    public event Callback<CreatePlayerResult> OnFinishCreatePlayerEvent;
    public event Callback<bool, bool, bool> OnNetDropedEvent;       //isHandledMessage,isReconnectAutoLogin,isLoginReconnect
    public event Callback<bool> OnFinishReconnectEvent;
    public event Callback OnLoginAnnouncementEvent;
    public event Callback<bool> OnPlatformLoginCheckEvent;

    public string GameVersion
    {
        get 
        { 
            if (_debugMode != null)
            {
                if (!string.IsNullOrEmpty(_debugMode.gameVersion))
                {
                    return _debugMode.gameVersion;
                }
            }
            return Singleton<GameManager>.Instance.GameVersion; 
        }
    }

    public string GameServerURL
    {
        get
        {
            if (_debugMode != null)
            {
                if (!string.IsNullOrEmpty(_debugMode.serverlistUrl))
                {
                    return _debugMode.serverlistUrl;
                }
            }
#if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_STANDALONE
            string gameServerURLInOS = gameServerURL;
#elif UNITY_ANDROID
            string gameServerURLInOS = gameServerURL;
            if (PlatformUtil.IsTencentPlatform())
            {
                gameServerURLInOS = tencentGameServerURL;
            }
            else
            {
                gameServerURLInOS = androidGameServerURL;
            }
#elif UNITY_IPHONE
            string gameServerURLInOS = iosGameServerURL;
#endif
            return gameServerURLInOS;
        }
    }

    public string AnnouncementURL
    {
        get
        {
#if UNITY_EDITOR || UNITY_WEBPLAYER || UNITY_STANDALONE
            string announcementURLInOS = announcementURL;
#elif UNITY_ANDROID
			string announcementURLInOS = announcementURL;
		    if (PlatformUtil.IsTencentPlatform())
			{
				announcementURLInOS = tencentAnnouncementURL;
			}
			else
			{
				announcementURLInOS = androidAnnouncementURL;
			}
#elif UNITY_IPHONE
            string announcementURLInOS = iosAnnouncementURL;
#endif
            return announcementURLInOS;
        }
    }

    public LoginState State
    {
        get { return _state; }
        private set
        {
            if (_state == value)
            {
                return;
            }
            _preState = _state;
            _state = value;
            if (_state > _lastState)
            {
                _lastState = _state;
            }

            if (Global.LOG)
            {
                Debug.Log(string.Format("Cur state {0}, Pre state {1}.", _state, _preState));
            }
            if (OnLoginStateChangedEvent != null)
            {
                OnLoginStateChangedEvent(_state);
            }
            if (_state == LoginState.GameStart && !_isRapidLogin)     // is true login
            {
                _lastServer = _currentServer;
                SaveServerPlayerInfo();
            }
        }
    }

    public LoginState PreState
    {
        get { return _preState; }
    }

    public string GangLeaderAccountName
    {
        get { return _gangLeaderAccountName; }
    }

    public bool HasPlayer
    {
        get { return _isHasPlayer; }
    }

    /// <summary>
    /// it is the account id in server
    /// </summary>
    public long AccountId
    {
        get { return _accountId; }
    }

    public string Channel
    {
        get { return _channel; }
    }

    public string PlatformId
    {
        get { return _platformId; }
    }

    /// <summary>
    /// while the role is new created, it is set to 0;
    /// </summary>
    public long RoleCreateTime
    {
        get { return _roleCreateTime; }
    }

    public bool IsCreatePlayerSuccess
    {
        get { return _isCreatePlayerSuccess; }
    }

    bool IsAutoReconnect
    {
        get 
        { 
            return IsAutoReconnectEnabled &&
                (_reconnectCount <= MAX_RECONNECT_COUNT);
        }
    }

    bool IsAutoReconnectEnabled
    {
        get
        {
            return !_isAutoReconnectDisabled && (_lastState > LoginState.Connected || _isLoginReconnect);
        }
    }

    public bool IsReconnectAutoLogin
    {
        get { return _isReconnectAutoLogin; }
    }

    public bool IsReconnecting
    {
        get { return _reconnectCount > 0; }
    }

    public bool IsRapidLogin
    {
        get { return _isRapidLogin; }
    }

    public bool IsReconnectLogin
    {
        get { return _isReconnectLogin; }
    }

    public bool IsAutoStartGame
    {
        get { return _isAutoStartGame; }
    }

    public List<ServerGroupInfo> ServerList
    {
        get { return _groupServerList; }
    }

    public bool IsOnlyShowSpecialGroup
    {
        get { return _isOnlyShowSpecialGroup; }
    }

    public ServerInfo CurServer
    {
        get { return _currentServer; }
    }

    public ServerInfo LastServer
    {
        get { return _lastServer; }
    }

    public LoginResult LoginResult
    {
        get { return _loginResult; }
    }

    public AccountServerInfo LastAccountInfo
    {
        get { return _lastAccountServerInfo; }
    }

    public string Announcement
    {
        get { return _announcement; }
    }

    protected override void Awake()
    {
        base.Awake();
        var debugMode = JsonUtility.Load<DebugMode>("Cache/DebugMode");
        if (debugMode != null)
        {
            _debugMode = debugMode;
        }
        GetDeviceInfo();
        SubscribeEvent();
        GetAnnouncement();
        LoadAccount();
        GetServerList();
    }

    protected override void OnDestroy()
    {
        UnsubscribeEvent();
        base.OnDestroy();
    }

    void SubscribeEvent()
    {
        var netWork = Singleton<UnityNetWork>.Instance;
        netWork.OnConnectedEvent += OnConnectedGameServer;
        netWork.OnNetDropedEvent += OnNetDroped;
        netWork.Protocol.OnResLoginResultMessage += ResLoginResult;
        netWork.Protocol.OnResAuditStateMessage += ResAuditState;
        netWork.Protocol.OnResServerInfoMessage += ResServerInfoMessage;
        netWork.Protocol.OnResCreatePlayerResultMessage += ResCreatePlayer;
        netWork.Protocol.OnResGameStartMessage += ResGameStart;
        netWork.Protocol.OnResGuestLoginMessage += ResGuestLogin;
        netWork.Protocol.OnResCloseGameServerMessage += ResCloseGameServerMsg;
    }

    void UnsubscribeEvent()
    {
        var netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            netWork.OnConnectedEvent -= OnConnectedGameServer;
            netWork.OnNetDropedEvent -= OnNetDroped;
            netWork.Protocol.OnResLoginResultMessage -= ResLoginResult;
            netWork.Protocol.OnResAuditStateMessage -= ResAuditState;
            netWork.Protocol.OnResServerInfoMessage -= ResServerInfoMessage;
            netWork.Protocol.OnResCreatePlayerResultMessage -= ResCreatePlayer;
            netWork.Protocol.OnResGameStartMessage -= ResGameStart;
            netWork.Protocol.OnResGuestLoginMessage -= ResGuestLogin;
            netWork.Protocol.OnResCloseGameServerMessage -= ResCloseGameServerMsg;
        }
    }

    void ResAuditState(Message msg)
    {
        ResAuditStateMessage auditStateMsg = msg as ResAuditStateMessage;
        Global.IsInAudit = auditStateMsg.State == 0;     //0:审核   1:非审核

        string channelLabel = PlatformUtil.GetChannelLabel();
        bool isOpenAsyncLoad = auditStateMsg.GetPfList().Contains(channelLabel);
        if (Global.LOG)
		{
            Debug.Log(string.Format("--------auditStateMsg.State:{0}----- isOpenAsyncLoad:{1}", auditStateMsg.State, isOpenAsyncLoad));
        }
    }

    public void GetServerList()
    {
        string ranStr = ((int)Time.realtimeSinceStartup + UnityEngine.Random.Range(0, 10000)).ToString();

        _isDownloadingServerList = true;

        string serverListURL = string.Format("{0}{1}{2}?{3}", GameServerURL, "ServerList", ".txt", ranStr);
        Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(serverListURL, OnServerListResult);
    }

    void OnServerListResult(bool isSuccess, string content)
    {
        if (isSuccess)
        {            
            ResourceManager.SaveTextFile("Cache/ServerListCache", content);
        }

        string serverList = ResourceManager.LoadTextFile("Cache/ServerListCache");
        if (!string.IsNullOrEmpty(serverList))
        {
            ServerListInfo info = JsonMapper.ToObject<ServerListInfo>(serverList);
            _groupServerList.Clear();

            if (AppConst.ServerGameVersionCache != null)
            {
                _isOnlyShowSpecialGroup = AppConst.ServerGameVersionCache.IsTest == 1;
            }
            else
            {
                _isOnlyShowSpecialGroup = global::GameVersion.Compare(info.version, GameVersion) <= 0;
            }
                        
            List<ServerGroupInfo> serverGroupInfos = info.serverGroupList;
            if (!_isOnlyShowSpecialGroup)
            {
                for (int i = 0; i < serverGroupInfos.Count; i++)
                {
                    ServerGroupInfo serverGroupInfo = serverGroupInfos[i];
                    if (serverGroupInfo.type != (int)ServerGroupType.Test)
                    {
                        _groupServerList.Add(serverGroupInfo);
                    }
                }
            }
            else
            {
                for (int i = 0; i < serverGroupInfos.Count; i++)
                {
                    ServerGroupInfo serverGroupInfo = serverGroupInfos[i];
                    if (serverGroupInfo.type == (int)ServerGroupType.Test)
                    {
                        _groupServerList.Add(serverGroupInfo);
                    }
                }
            }

            _allServerInfoList.Clear();
            if (_groupServerList.Count > 0)
            {
                for (int i = 0; i < _groupServerList.Count; ++i)
                {
                    _allServerInfoList.AddRange(_groupServerList[i].serverList);
                }
            }

            InitCurrentServer();
        }

        _isDownloadingServerList = false;
        if (OnServerListChangeEvent != null)
        {
            OnServerListChangeEvent();
        }
    }

    IEnumerator DownloadServerListImpl()
    {
        float startTime = Time.realtimeSinceStartup;
        if (Global.DEBUG)
        {
            Debug.LogFormat("Start download server list from: {0}, cur time: {1}.", GameServerURL, Time.realtimeSinceStartup);
        }
        _isDownloadingServerList = true;
        ResourceDownloadManager resoureDownloadMgr = Singleton<ResourceDownloadManager>.Instance;
        const string serverListFile = "ServerList.txt";
        string random = ((int)Time.realtimeSinceStartup + UnityEngine.Random.Range(0, 10000)).ToString();
        resoureDownloadMgr.StartDownload(serverListFile, 0, GameServerURL, random);
        while (!resoureDownloadMgr.IsFinishDownload(serverListFile))
        {
            yield return null;
        }

        if (!resoureDownloadMgr.IsDownloadSuccess(serverListFile))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to download ServerList file!");
            }
        }
        else
        {
            var sb = Global.defaultStringBuilder;
            sb.Clear();
            string from = sb.Append(ResourceManager.PersistentDataPath).Append("ServerList").Append(".txt").ToString();
            sb.Clear();
            string to = sb.Append(ResourceManager.PersistentDataPath).Append("Cache/ServerListCache").Append(".txt").ToString();
            ResourceManager.CopyFile(from, to);
            ResourceManager.DeleteFile(from, true);
        }

        string serverList = ResourceManager.LoadTextFile("Cache/ServerListCache");
        if (!string.IsNullOrEmpty(serverList))
        {
            ServerListInfo info = JsonMapper.ToObject<ServerListInfo>(serverList);
            _groupServerList.Clear();

            if (AppConst.ServerGameVersionCache != null)
            {
                _isOnlyShowSpecialGroup = AppConst.ServerGameVersionCache.IsTest == 1;
            }
            else
            {
                _isOnlyShowSpecialGroup = global::GameVersion.Compare(info.version, GameVersion) <= 0;
            }
            
            List<ServerGroupInfo> serverGroupInfos = info.serverGroupList;
            if (!_isOnlyShowSpecialGroup)
            {
                for (int i = 0; i < serverGroupInfos.Count; i++)
                {
                    ServerGroupInfo serverGroupInfo = serverGroupInfos[i];
                    if (serverGroupInfo.type != (int)ServerGroupType.Test)
                    {
                        _groupServerList.Add(serverGroupInfo);
                    }
                }
            }
            else
            {
                for (int i = 0; i < serverGroupInfos.Count; i++)
                {
                    ServerGroupInfo serverGroupInfo = serverGroupInfos[i];
                    if (serverGroupInfo.type == (int)ServerGroupType.Test)
                    {
                        _groupServerList.Add(serverGroupInfo);
                    }
                }
            }

            _allServerInfoList.Clear();
            if (_groupServerList.Count > 0)
            {
                for (int i = 0; i < _groupServerList.Count; ++i)
                {
                    _allServerInfoList.AddRange(_groupServerList[i].serverList);
                }
            }

            InitCurrentServer();
        }

        _isDownloadingServerList = false;
        if (Global.DEBUG)
        {
            Debug.LogFormat("Finish download server list, cur time: {0}, elapsed: {1}", Time.realtimeSinceStartup, Time.realtimeSinceStartup - startTime);
        }
        if (OnServerListChangeEvent != null)
        {
            OnServerListChangeEvent.Invoke();
        }
    }

    public bool SelectServerByName(string serverName)
    {
        for (int i = 0; i < _allServerInfoList.Count; ++i)
        {
            ServerInfo serverInfo = _allServerInfoList[i];
            if (serverInfo.name == serverName)
            {
                _currentServer = serverInfo;
                if (OnCurrentServerChangeEvent != null)
                {
                    OnCurrentServerChangeEvent();
                }
                return true;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarningFormat("Failed to select server by name: {0}", serverName);
        }
        return false;
    }

    public bool SelectServerById(int serverId)
    {
        for (int i = 0; i < _allServerInfoList.Count; ++i)
        {
            ServerInfo serverInfo = _allServerInfoList[i];
            if (serverInfo.id == serverId)
            {
                _currentServer = serverInfo;
                if (OnCurrentServerChangeEvent != null)
                {
                    OnCurrentServerChangeEvent();
                }
                return true;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarningFormat("Failed to select server by id: {0}", serverId);
        }
        return false;
    }

    public ServerGroupInfo GetServerGroup(int groupId)
    {
        for (int i = 0; i < _groupServerList.Count; ++i)
        {
            ServerGroupInfo serverGroupInfo = _groupServerList[i];
            if (serverGroupInfo.id == groupId)
            {
                return serverGroupInfo;
            }
        }
        return null;
    }

    public ServerGroupInfo GetSpecficServerGroup(ServerGroupType type)
    {
        for (int i = 0; i < _groupServerList.Count; ++i)
        {
            ServerGroupInfo serverGroupInfo = _groupServerList[i];
            if (serverGroupInfo.type == (int)type)
            {
                return serverGroupInfo;
            }
        }
        return null;
    }

    public List<ServerGroupInfo> GetNormalServerList()
    {
        List<ServerGroupInfo> result = new List<ServerGroupInfo>();
        for (int i = 0; i < _groupServerList.Count; ++i)
        {
            ServerGroupInfo serverGroupInfo = _groupServerList[i];
            if (serverGroupInfo.type != (int)ServerGroupType.New)
            {
                result.Add(serverGroupInfo);
            }
        }
        return result;
    }

    public ServerInfo GetServerInfo(int serverId)
    {
        for (int i = 0; i < _allServerInfoList.Count; ++i)
        {
            ServerInfo serverInfo = _allServerInfoList[i];
            if (serverInfo.id == serverId)
            {
                return serverInfo;
            }
        }
        return null;
    }

    public bool IsDownloadingServerList
    {
        get { return _isDownloadingServerList; }
    }

    public long ServerStartTime
    {
        get { return _serverStartTime; }
    }

    private void GetAnnouncement()
    {
        _announcement = string.Empty;
        StartCoroutine(DownloadAnnouncement());
    }

    IEnumerator DownloadAnnouncement()
    {
        ResourceDownloadManager resourceDownloadMgr = Singleton<ResourceDownloadManager>.Instance;
        const string announcementFile = "announcement.txt";
        resourceDownloadMgr.StartDownload(announcementFile, 0, AnnouncementURL);
        while (!resourceDownloadMgr.IsFinishDownload(announcementFile))
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);
        if (resourceDownloadMgr.IsDownloadSuccess(announcementFile))
        {
            _announcement = ResourceManager.LoadTextFile("announcement");
            if (!string.IsNullOrEmpty(_announcement) && OnLoginAnnouncementEvent != null)
            {
                OnLoginAnnouncementEvent();
            }
        }
    }

    public void Reconnect()
    {
        _reconnectCount = 0;
        _lastReconnectTime = 0;
        OnNetDroped(Singleton<UnityNetWork>.Instance.FailedToSendMessageCount > 0);
    }

    public void ForceConnect()
    {
        if (State != LoginState.Disconnect)
        {
            Disconnect();
        }
        ConnectGameServer();
    }

    public void ConnectGameServer()
    {
        if (_currentServer == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No game server selected!");
            }
            return;
        }

        Connect();
    }

    void Connect()
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork.CurNetState == NetState.Connecting || netWork.CurNetState == NetState.Connected)     // mobile network may ignore this uncommon case
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Is already connected!");
            }
            return;
        }

        if (_reconnectCount == 0)
        {
            _isReconnectAutoLogin = false;
            netWork.ClearFailedToSendMessage();
        }

        if (netWork.CurNetState == NetState.Droped)
        {
            Disconnect();
        }

        netWork.IPAddress = _currentServer.ip;
        netWork.Port = _currentServer.port;
        netWork.StartNetWork();

        if (Global.LOG)
        {
            Debug.Log("@@@Start connect game server at: " + Time.realtimeSinceStartup);
        }
        State = LoginState.Connecting;
    }

    private void OnNetDroped(bool hasFailedToSendMessage)
    {
        Disconnect();
        if (!IsAutoReconnectEnabled)
        {
            if (Global.LOG)
            {
                Debug.Log("Ignore network drop!");
            }
            return;
        }

        if (_isHandlingNetDrop)
        {
            return;                                              //prevent send OnNetDropedEvent message for multitime
        }

        _isHandlingNetDrop = true;

        bool isAutoReconnect = IsAutoReconnect;
        if (isAutoReconnect)
        {
            if (this.LoginResult == LoginResult.BannedIp ||
                    this.LoginResult == LoginResult.BannedAccount)
            {
                isAutoReconnect = false;
            }
            else
            {
                if (_reconnectCallBack != null)
                {
                    Singleton<TimerEventMgr>.Instance.Cancel(_reconnectCallBack);
                    _reconnectCallBack = null;
                }
                float delayTime = Mathf.Max(RECONNECT_RETRY_DELAY - (Time.unscaledTime - _lastReconnectTime), 0);
                ++_reconnectCount;
                _reconnectCallBack = Singleton<TimerEventMgr>.Instance.Add(delayTime, ReconnectImpl, TimeType.Unscaled);
            }            
        }
        else
        {
            _reconnectCount = 0;
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("Net droped! Auto reconnect: {0}, Has message: {1}, Time: {2}", isAutoReconnect, hasFailedToSendMessage, Time.realtimeSinceStartup));
        }
        if (OnNetDropedEvent != null)
        {
            OnNetDropedEvent(hasFailedToSendMessage, isAutoReconnect, _isLoginReconnect);
        }
        _isHandlingNetDrop = false;
    }

    void ReconnectImpl()
    {
        _reconnectCallBack = null;
        if (!_isReconnectAutoLogin && _reconnectCount == 1 &&
            _lastState > LoginState.Connected) 
        {
            if (_lastState == LoginState.GameStart)
            {
                _inGameReceivedMessageCount = Singleton<UnityNetWork>.Instance.ReceivedMessageCount - _loginReceivedMessageCount;
                _isAllowRapidLogin = true;
                if (Global.LOG)
                {
                    Debug.Log(string.Format("Try Rapid login: {0} - {1} = {2}.", Singleton<UnityNetWork>.Instance.ReceivedMessageCount, _loginReceivedMessageCount, _inGameReceivedMessageCount));
                }
            }
            else
            {
                _isAllowRapidLogin = false;
            }
            _isReconnectAutoLogin = true;
            _isAutoStartGame = Singleton<LevelManager>.Instance.IsLoginLevel;
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("@@@Start reconnect: last state: {0}, is auto login: {1}, reconnect count {2}, Time: {3}", _lastState, _isReconnectAutoLogin, _reconnectCount, Time.realtimeSinceStartup));
        }
        _lastReconnectTime = Time.unscaledTime;
        Connect();
    }

    void Disconnect()
    {
        if (Global.LOG)
        {
            Debug.Log("@@@Disconnect game server at: " + Time.realtimeSinceStartup);
        }
        State = LoginState.Disconnect;
        Singleton<UnityNetWork>.Instance.StopNetWork();
    }

    private void OnConnectedGameServer()
    {
        if (Global.LOG)
        {
            Debug.Log("@@@Finish Connect game server, Time: " + Time.realtimeSinceStartup);
        }
        
        if (IsReconnecting)
        {
            if (_isReconnectAutoLogin)
            {
                State = LoginState.Connected;
                ReGameStart();
                return;
            }
            else
            {
                FinishReconnect(true);
            }
        }
        State = LoginState.Connected;
    }

    void FinishReconnect(bool isSuccess)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("@@@Finish reconnect, cur login state: {0}, Time: {1}", State, Time.realtimeSinceStartup));
        }
        _isReconnectAutoLogin = false;
        _reconnectCount = 0;
        Singleton<UnityNetWork>.Instance.ResendFailedToSendMessage();
        if (OnFinishReconnectEvent != null)
        {
            OnFinishReconnectEvent(isSuccess);
        }
    }

    public void PlatformLogin(string param)
    {
        if (PlatformUtil.platform != PlatformUtil.Platform.NONE)
        {
            State = LoginState.PlatformLogining;
            if (Global.LOG)
            {
                Debug.Log("PlatformLogining: " + param);
            }
            PlatformUtil.Login(param);
        }
    }

    string _userId;
    string _channel;
    string _productCode;
    string _channelLabel;
    string _userName;
    string _customParams;

    string _loginSign;
    long _time;

    string _nickname;

    DebugMode _debugMode;

    public void OnLogin(string userId, string channel, string token, string productCode, string channelLabel, string userName, string customParams)
    {
        _accountName = userId;
        _password = string.Empty;

        _loginResult = LoginResult.PlatformLoginFailed;
        _isHasPlayer = false;
        _isCreatePlayerSuccess = false;
        _isRapidLogin = false;

        switch (PlatformUtil.platform)
        {
            case PlatformUtil.Platform.QUICKSDK:
            case PlatformUtil.Platform.SDK:
                _channel = channel;
                _channelLabel = channelLabel;
                _productCode = productCode;
                _userName = userName;
                _customParams = customParams;

                StringBuilder sb = new StringBuilder();
                sb.Clear();
                sb.AppendFormat("gameAlias={0}", "wyylfrtw");
                sb.AppendFormat("&platformAlias={0}", channelLabel);
                sb.AppendFormat("&userId={0}", _isAllowRapidLogin ? _accountId.ToString() : userId);
                sb.AppendFormat("&token={0}", token);
                sb.AppendFormat("&channel={0}", channel);//记录渠道号
				sb.AppendFormat("&productCode={0}",productCode);
                sb.AppendFormat("&parameter1={0}", customParams);
                
                if (Global.LOG)
                {
                    Debug.Log("Platform OnLogin param: " + sb.ToString());
                }
                State = LoginState.PlatformSDKLoginSuccess;
                if(OnPlatformLoginCheckEvent != null)
                {
                    OnPlatformLoginCheckEvent(true);
                }
                string loginUrl = string.Format("{0}/login", loginServerURL);
                if (Global.LOG)
                {
                    Debug.Log("Platform OnLogin url: " + loginUrl);
                }
                Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(loginUrl, OnHttpLoginResult, sb.ToString());
                break;
            default:
                State = LoginState.None;
                if (Global.DEBUG)
                {
                    Debug.LogWarning("undefined platform: " + PlatformUtil.platform);
                }
                return;
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("@@@Start login, auto start game: {0}, allow rapid login: {1}, received message count: {2}, Time: {3}", _isAutoStartGame, _isAllowRapidLogin, _inGameReceivedMessageCount, Time.realtimeSinceStartup));
        }
    }

    void OnHttpLoginResult(bool isSuccess, string responseContent)
    {
        if (OnPlatformLoginCheckEvent != null)
        {
            OnPlatformLoginCheckEvent(false);
        }

        if (!isSuccess)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("platform login check result :" + isSuccess);
            }
            if (OnLoginResultEvent != null)
            {
                OnLoginResultEvent(LoginResult.PlatformLoginFailed);
            }
            return;
        }
        if (Global.LOG)
        {
            Debug.Log("PlatformLoingCheck: " + responseContent);
        }

        JsonData retJData = JsonMapper.ToObject(responseContent);
        int code = (int)retJData["code"];
        if (code != 0)
        {
            string msg = (string)retJData["msg"];
            if (Global.DEBUG)
            {
                Debug.LogWarning("platform login failed: " + msg);
            }
        }
        else
        {
            _userId = (string)retJData["data"]["uid"];
            _loginSign = (string)retJData["data"]["loginSign"];
            _time = (long)retJData["data"]["time"];
        }

        _loginResult = code == 0 ? LoginResult.PlatformLoginSuccess : LoginResult.PlatformLoginFailed;
        if(_loginResult == LoginResult.PlatformLoginSuccess)
        {
            State = LoginState.PlatformLoginSuccess;
            if(!CheckLocalLastServerPlayerInfoIsValid(_userId, _channel))
            {
                _lastAccountServerInfo.userId = _userId;
                _lastAccountServerInfo.channel = _channel;
                _lastAccountServerInfo.lastServerList.Clear();
                DownloadLastServer();
            }
            else
            {
                InitCurrentServer();
            }
        }
        if (OnLoginResultEvent != null)
        {
            OnLoginResultEvent(_loginResult);
        }
    }

    public void NormalLogin(string account, string password)
    {
        _accountName = account;
        _password = password;
        NormalGameStart();
    }

    private void ReGameStart()
    {
        if (PlatformUtil.platform == PlatformUtil.Platform.NONE)
        {
            SendNormGameStart();
        }
        else
        {
            SendPlatformGameStart();
        }
    }

    public void PlatformGameStart()
    {
        if (PlatformUtil.platform == PlatformUtil.Platform.NONE)
        {
            return;
        }

        _isAllowRapidLogin = false;
        _isAutoReconnectDisabled = false;
        if (_state < LoginState.Connected)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Login state {0} is mismatch, reconnect first!", _state));
            }
            StartCoroutine(GameStartCoroutine());
        }
        else
        {
            _isAutoStartGame = true;
            SendPlatformGameStart();
        }
    }

    /// <summary>
    /// 协议请求gamesever
    /// </summary>
    private void SendPlatformGameStart()
    {
        var globalSettingConfig = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        ReqPlatFormLoginMessage req = new ReqPlatFormLoginMessage();
        req.ServerId = _currentServer.id;
        req.UserId = _isAllowRapidLogin ? _accountId.ToString() : _userId;
        req.Channel = _channel;
        req.Token = _loginSign;
        req.ProductCode = _productCode;
        req.GameVersion = globalSettingConfig.GameVersion;
        req.MsgCount = _isAllowRapidLogin ? _inGameReceivedMessageCount : -1;
        req.ChannelLable = _channelLabel;
        req.Pf = _userName;
        req.PfKey = _productCode;
        req.PayToken = _customParams;
        req.Time = _time;

        if (!_cachedAccountsList.Contains(_userId))
        {
            req.PhoneInfo = _deviceInfo;
        }

        if (Global.LOG)
        {
            Debug.Log("req platform login game server");
        }

        Singleton<UnityNetWork>.Instance.SendMessage(req);
        State = LoginState.Logining;
    }

    IEnumerator GameStartCoroutine()
    {
        _isLoginReconnect = true;
        Reconnect();
        while (IsReconnecting)
        {
            yield return null;
        }
        _isLoginReconnect = false;
        if (State != LoginState.Connected)
        {
            yield break;
        }

        ReGameStart();
    }

    public void NormalGameStart()
    {
        if (PlatformUtil.platform != PlatformUtil.Platform.NONE)
        {
            return;
        }

        _isAllowRapidLogin = false;
        _isAutoReconnectDisabled = false;
        if (_state < LoginState.Connected)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Login state {0} is mismatch, reconnect first!", _state));
            }
            StartCoroutine(GameStartCoroutine());
        }
        else
        {
            _isAutoStartGame = true;
            SendNormGameStart();
        }
    }

    private void SendNormGameStart()
    {
        var globalSettingConfig = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);

        _loginResult = LoginResult.PlatformLoginFailed;

        _isHasPlayer = false;
        _isCreatePlayerSuccess = false;
        _isRapidLogin = false;

        ReqLoginMessage req = new ReqLoginMessage();
        req.ServerId = _currentServer.id;
        req.Name = _accountName;
        req.Password = _password;
        req.GameVersion = globalSettingConfig.GameVersion;
        req.MsgCount = _isAllowRapidLogin ? _inGameReceivedMessageCount : -1;
        if (!_cachedAccountsList.Contains(_accountName))
        {
            req.PhoneInfo = _deviceInfo;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        if (Global.LOG)
        {
            Debug.Log(string.Format("@@@Start login, auto start game: {0}, allow rapid login: {1}, received message count: {2}, Time: {3}", _isAutoStartGame, _isAllowRapidLogin, _inGameReceivedMessageCount, Time.realtimeSinceStartup));
        }
        State = LoginState.Logining;
    }

    public void SwtichUserAccount()
    {
        if (PlatformUtil.platform != PlatformUtil.Platform.NONE)
        {
            if (Global.LOG)
            {
                Debug.Log("switch account");
            }
            PlatformLogin("SwitchAccount");
        }
    }

    public void Logout(string reason)
    {
        if (PlatformUtil.platform != PlatformUtil.Platform.NONE)
        {
            if (Global.LOG)
            {
                Debug.Log("game req logout");
            }
            PlatformUtil.Logout(reason);
        }
        else
        {
            OnLogout();
        }

    }

    public void OnLogout()
    {
        if (Global.LOG)
        {
            Debug.Log("game end logout");
        }
        State = LoginState.Logout;
        _lastState = LoginState.Disconnect;
        Disconnect();
        State = LoginState.None;
    }

    void LoadAccount()
    {
        string accountsList = ResourceManager.LoadTextFile("Cache/AccountsCache");
        if (!string.IsNullOrEmpty(accountsList))
        {
            _cachedAccountsList = JsonMapper.ToObject<List<string>>(accountsList);
        }
        else
        {
            _cachedAccountsList = new List<string>();
        }
        string cachedAccount = ResourceManager.LoadTextFile("Cache/LastAccountCache");
        if (string.IsNullOrEmpty(cachedAccount))
        {
            _lastAccountServerInfo = new AccountServerInfo();
        }
        else
        {
            _lastAccountServerInfo = JsonMapper.ToObject<AccountServerInfo>(cachedAccount);
        }
    }

    void SaveAccount()
    {
        if (!_cachedAccountsList.Contains(_accountName))
        {
            _cachedAccountsList.Add(_accountName);
        }
        string accountListJsonData = JsonMapper.ToJson(_cachedAccountsList);
        ResourceManager.SaveTextFile("Cache/AccountsCache", accountListJsonData);

        if (PlatformUtil.platform == PlatformUtil.Platform.NONE)
        {
            _lastAccountServerInfo.userId = _accountName;
        }
        else
        {
            _lastAccountServerInfo.userId = _userId;
        }
        _lastAccountServerInfo.password = _password;
        accountListJsonData = JsonMapper.ToJson(_lastAccountServerInfo);
        ResourceManager.SaveTextFile("Cache/LastAccountCache", accountListJsonData);
    }

    void SaveServerPlayerInfo()
    {
        if (Singleton<GameManager>.Instance != null)
        {
            MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
            if (mainPlayer != null)
            {
                int formationIndex = Singleton<GameManager>.Instance.Mission.FightingCharacter;
                Character character = mainPlayer.GetCharacterById(formationIndex);
                _lastAccountServerInfo.UpdateLastPlayerInfo(mainPlayer.PlayerInfo.ServerId, mainPlayer.PlayerInfo.PlayerId, mainPlayer.PlayerInfo.PlayerName,
                    mainPlayer.PlayerInfo.PlayerLevel, formationIndex, character.Stage, character.GrowthLevel);

                Singleton<GameLogCacheManager>.Instance.UpdateLastLoginPlayer(mainPlayer.PlayerInfo.PlayerName, mainPlayer.PlayerInfo.PlayerLevel, mainPlayer.PlayerInfo.ServerId);
                Singleton<GameLogCacheManager>.Instance.UpdateMaxLevelPlayer(mainPlayer.PlayerInfo.PlayerName, mainPlayer.PlayerInfo.PlayerLevel, mainPlayer.PlayerInfo.ServerId);
            }
        }
        
        string accountInfo = JsonMapper.ToJson(_lastAccountServerInfo);
        ResourceManager.SaveTextFile("Cache/LastAccountCache", accountInfo);                        
    }

    bool CheckLocalLastServerPlayerInfoIsValid(string userId, string channel)
	{
        if(_lastAccountServerInfo.userId != _userId || _lastAccountServerInfo.channel != _channel)
        {
            return false;
        }

        List<ServerPlayerShortInfo> serverInfoList = _lastAccountServerInfo.lastServerList;
        for(int i = 0; i < serverInfoList.Count; ++i)
        {
            if(GetServerInfo(serverInfoList[i].serverId) == null)
            {
                return false;
            }
        }

		return true;
	}

	void DownloadLastServer()
	{
        if (string.IsNullOrEmpty(lastServerCacheURL))
        {
            return;
        }

        StringBuilder sb = new StringBuilder();
		sb.Clear();
		sb.AppendFormat("gameAlias={0}", "wyylfrtw");
		sb.AppendFormat("&channelKey={0}", _channel);
		sb.AppendFormat("&account={0}", _userId);
		sb.AppendFormat("&deviceId={0}", SystemInfo.deviceUniqueIdentifier);
		if (Global.LOG)
		{
			Debug.Log("Req Last Server: " + sb.ToString());
		}
		Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(lastServerCacheURL, DownloadLastServerFinish, sb.ToString());
	}

    void DownloadLastServerFinish(bool isSuccess, string content)
	{
        if(!isSuccess)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("failed download last server information");
            }
            return;
        }

        if (Global.LOG)
		{
			Debug.Log("last server player: " + content);
		}
		

		if(!string.IsNullOrEmpty(content))
		{
            JsonData retJData = JsonMapper.ToObject(content);
            int code = (int)retJData["code"];
            string msg = (string)retJData["msg"];
            if(code != 1)
            {
                if(Global.DEBUG)
                {
                    Debug.LogWarning("download last server error code: " + code + " msg: " + msg);
                }
                return;
            }

            string jsonPlayers = (string)retJData["data"];

            List<ServerPlayerShortInfo> serverPlayerInfos = JsonMapper.ToObject<List<ServerPlayerShortInfo>>(jsonPlayers);
            _lastAccountServerInfo.lastServerList.Clear();
            _isInitedCurrentServer = false;
            for(int i = 0; i < serverPlayerInfos.Count; ++i)
            {
                if(GetServerInfo(serverPlayerInfos[i].serverId) != null)
                {
                    _lastAccountServerInfo.lastServerList.Add(serverPlayerInfos[i]);
                }
            }
		}
        else
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("last server player information empty");
            }
            return;
        }

        InitCurrentServer();
	}

    void InitCurrentServer()
    {
        if(_isInitedCurrentServer)
        {
            return;
        }

        if (_allServerInfoList.Count == 0)
        {
            return;
        }

        List<ServerPlayerShortInfo> lastServerInfos = _lastAccountServerInfo.lastServerList;
        if(lastServerInfos.Count <= 0 || !SelectServerById(lastServerInfos[0].serverId))
        {
            ServerGroupInfo serverGroupInfo = GetSpecficServerGroup(_isOnlyShowSpecialGroup ? ServerGroupType.Test : ServerGroupType.New);
            _currentServer = serverGroupInfo.serverList[0];
            if (OnCurrentServerChangeEvent != null)
            {
                OnCurrentServerChangeEvent();
            }
        }

        if(lastServerInfos.Count > 0)
        {
            _lastServer = GetServerInfo(lastServerInfos[0].serverId);
        }

        _isInitedCurrentServer = true;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            if (_state >= LoginState.GameStart)
            {
                SaveServerPlayerInfo();   // handle platform quit
            }            
        }
    }

    void OnApplicationQuit()
    {
        if (_state >= LoginState.GameStart)
        {
            SaveServerPlayerInfo();
        }
    }

    public bool CreatePlayer(string name)
    {
        if (_state != LoginState.LoginSuccessNoPlayer &&
            _state != LoginState.CreatingPlayer &&
            Singleton<UnityNetWork>.Instance.CurNetState != NetState.Droped)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarningFormat("Login state {0} is mismatch, ignore create player request!", _state);
            }
            Reconnect();
            return false;
        }

        if (_isHasPlayer)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Already have player!");
            }
            return false;
        }
        ReqCreatePlayerMessage req = new ReqCreatePlayerMessage();
        req.Name = name;
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        if (Global.DEBUG)
        {
            Debug.LogFormat("@@@Start create player, Time: {0}", Time.realtimeSinceStartup);
        }
        State = LoginState.CreatingPlayer;
        return true;
    }

    private void GetDeviceInfo()
    {
        DeviceInfo deviceInfo = new DeviceInfo();
        deviceInfo.uniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        deviceInfo.deviceModel = SystemInfo.deviceModel;
        deviceInfo.operatingSystem = SystemInfo.operatingSystem;
        deviceInfo.systemMemorySize = SystemInfo.systemMemorySize;

        _deviceInfo = JsonMapper.ToJson(deviceInfo);
    }

    /// <summary>
    /// 登录成功后收到服务器返回的登录结果
    /// </summary>
    private void ResLoginResult(Message msg)
    {
        ResLoginResultMessage resMsg = msg as ResLoginResultMessage;
        _loginResult = (LoginResult)(resMsg.IsSuccess + 2);
        _isHasPlayer = resMsg.HavePlayer != 0;
        _isRapidLogin = resMsg.Type == 1;
        _accountId = resMsg.AccountId;
        _platformId = resMsg.AccountName;
        _roleCreateTime = resMsg.CreateTime;
        _gangLeaderAccountName = resMsg.GangLeaderAccountName;
        bool isSuccess = _loginResult == LoginResult.GameServerLoginSuccess;
        if (!isSuccess)
        {
            if (IsReconnecting)
            {
                FinishReconnect(false);
            }
            State = LoginState.Connected;
        }
        else
        {
            _isReconnectLogin = _isReconnectAutoLogin && _lastState == LoginState.GameStart;
            if (IsReconnecting && !_isHasPlayer)
            {
                FinishReconnect(true);
            }
            SaveAccount();
            State = _isHasPlayer ? LoginState.LoginSuccess : LoginState.LoginSuccessNoPlayer;
        }
        if (OnLoginResultEvent != null)
        {
            OnLoginResultEvent(_loginResult);
        }

        ReqServerInfo();

        if (Global.LOG)
        {
            Debug.Log(string.Format("@@@Finish login, result: {0}, have player: {1}, is reconnect login: {2}, is rapid login: {3}, Time: {4}", isSuccess, _isHasPlayer, _isReconnectLogin, _isRapidLogin, Time.realtimeSinceStartup));
        }

    }

    private void ReqServerInfo()
    {
        ReqServerInfoMessage req = new ReqServerInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    private void ResServerInfoMessage(Message message)
    {
        ResServerInfoMessage resMsg = message as ResServerInfoMessage;
        _serverStartTime = resMsg.ServerOpenTime;
    }

    void ResCreatePlayer(Message msg)
    {
        ResCreatePlayerResultMessage resMsg = msg as ResCreatePlayerResultMessage;
        CreatePlayerResult result = (CreatePlayerResult)resMsg.ErrId;
        _isCreatePlayerSuccess = result == CreatePlayerResult.Success;
        _isHasPlayer = _isCreatePlayerSuccess;
        Debug.LogWarningFormat("@@@Finish create player: success {0} time -> {1}", _isCreatePlayerSuccess, Time.realtimeSinceStartup);
        State = _isCreatePlayerSuccess ? LoginState.LoginSuccess : LoginState.LoginSuccessNoPlayer;   // reconnect can not generate no player state
        if (OnFinishCreatePlayerEvent != null)
        {
            OnFinishCreatePlayerEvent(result);
        }
    }

    private void ResGameStart(Message msg)
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (IsReconnecting)
        {
            if (!_isRapidLogin)
            {
                network.ClearFailedToSendMessage();
            }
            FinishReconnect(true);
        }
        _loginReceivedMessageCount = network.ReceivedMessageCount;
        State = LoginState.GameStart;
        if (Global.LOG)
        {
            Debug.LogFormat("@@@Game start, Time -> {0} ", Time.realtimeSinceStartup);
        }
#if LOG_COMMUNICATION
        Debug.LogFormat("[Game start, ReceivedMessageCount -> {0} UnparsedMessageCount -> {1}]", Singleton<UnityNetWork>.Instance.ReceivedMessageCount, Singleton<UnityNetWork>.Instance.UnparsedMessageCount);
#endif
    }

    void ReqGuestLogin()
    {
        ReqGuestLoginMessage req = new ReqGuestLoginMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(req);
    }

    void ResGuestLogin(Message msg)
    {

    }

    void ResCloseGameServerMsg(Message msg)
    {
        _isAutoReconnectDisabled = true;

        ResCloseGameServerMessage resMsg = msg as ResCloseGameServerMessage;
        if ((CloseGameServerResult)resMsg.Type == CloseGameServerResult.AntiFCMPunish)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(StringUtil.STR_ID_2205), ExitClient);
        }
        else
        {
            string key = LanUtil.GetLanStr(StringUtil.STR_ID_5615);
            switch ((CloseGameServerResult)resMsg.Type)
            {
                case CloseGameServerResult.CloseServer:
                    key = LanUtil.GetLanStr(StringUtil.STR_ID_5615);
                    break;
                case CloseGameServerResult.AccountConflicting:
                    key = LanUtil.GetLanStr(StringUtil.STR_ID_5626);
                    break;
                case CloseGameServerResult.BannedAccount:
                    key = LanUtil.GetLanStr(StringUtil.STR_ID_5627);
                    break;
            }
            Singleton<AlertMgr>.Instance.OpenYesPanel(key, Logout);
        }
    }

    void Logout(bool yesOrNo)
    {
        Logout(string.Empty);
    }

    void ExitClient(bool yesOrNo)
    {
        Application.Quit();
    }

    /// <summary>
    /// 游客登录
    /// </summary>
    public void GuestLogin()
    {
        _isGuestLogin = true;
        if (string.IsNullOrEmpty(_lastAccountServerInfo.userId))
        {
            OnGuestLogin(_deviceInfo, string.Empty, true);
        }
        else
        {
            OnGuestLogin(_lastAccountServerInfo.userId, _lastAccountServerInfo.password, true);
        }
    }

    private bool _isGuestLogin = false;

    public void OnGuestLogin(string accountName, string password, bool isAutoStartGame = true, string param = "")
    {
        Debug.Log("LoginManager Login:" + param);
        _isAllowRapidLogin = false;
        _isAutoReconnectDisabled = false;

        if (_state < LoginState.Connected)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Login state {0} is mismatch, reconnect first!", _state));
            }

            StartCoroutine(GuestLoginCoroutine(accountName, password, isAutoStartGame, param));
        }
        else
        {
            _accountName = accountName;
            _password = password;
            _isAutoStartGame = isAutoStartGame;

            DoGuestLogin();
        }
    }

    IEnumerator GuestLoginCoroutine(string accountName, string password, bool isAutoStartGame, string param)
    {
        _isLoginReconnect = true;
        Reconnect();
        while (IsReconnecting)
        {
            yield return null;
        }
        _isLoginReconnect = false;
        if (State != LoginState.Connected)
        {
            yield break;
        }

        OnGuestLogin(accountName, password, isAutoStartGame, param);

    }

    public void DoGuestLogin()
    {
        var globalSettingConfig = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);

        _loginResult = LoginResult.PlatformLoginFailed;

        _isHasPlayer = false;
        _isCreatePlayerSuccess = false;
        _isRapidLogin = false;

        ReqLoginMessage loginMsg = new ReqLoginMessage();
        loginMsg.ServerId = _currentServer.id;
        loginMsg.Name = _accountName;
        loginMsg.Password = _password;
        loginMsg.GameVersion = globalSettingConfig.GameVersion;
        loginMsg.MsgCount = _isAllowRapidLogin ? _inGameReceivedMessageCount : -1;
        if (!_cachedAccountsList.Contains(_accountName))
        {
            loginMsg.PhoneInfo = _deviceInfo;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(loginMsg);
        if (Global.LOG)
        {
            Debug.Log(string.Format("@@@Start login, auto start game: {0}, allow rapid login: {1}, received message count: {2}, Time: {3}", _isAutoStartGame, _isAllowRapidLogin, _inGameReceivedMessageCount, Time.realtimeSinceStartup));
        }
        State = LoginState.Logining;
    }
}

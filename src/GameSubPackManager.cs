using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUpdate;
using Newtonsoft.Json;
using UnityEngine;
using UObject = UnityEngine.Object;

using IResource = GameUpdate.IResource;

public class GameSubPackManager : Singleton<GameSubPackManager>
{
    public event Callback<bool> OnStartUpdateEvent;//开始更新是否强制
    public event Callback OnRewardStateEvent;
    public event Callback OnReceiveRewardEvent;
    public event Callback OnRewardNoticeEvent;
    public event Callback<bool> OnContinueGameEvent;
    public bool disableUpdate = true;
    private const string CRYPTO_KEY = "35618";

    public bool isAutoGame;
    public int LanguageIndex;
    public string gameVersionURL;
    public int AppVersion = -1;
    public string country;

    /// <summary>
    /// 资源更新服务器地址（建议赋值后就不再修改，否则可能出现一些问题）
    /// </summary>
    private string[] _androidUrl = new string[0];
    public string[] downloadURL;
    public string[] downloadUrlIOS;

    /// <summary>
    /// 切换下载URL的索引（循环使用）
    /// </summary>
    private int _curDownloadUrlId;

    /// <summary>
    /// 资源分包信息
    /// </summary>
    private AvengersGameUpdateConfig _config;

    /// <summary>
    /// 所有的子包更新成功列表
    /// </summary>
    private List<string> _updateSuccessSub = new List<string>();

    /// <summary>
    /// 记录UpdatingPanel是否在调用URL之前是否已经被加载过
    /// </summary>
    private bool _isUpdatingPanelLoaded;

    private bool _isForceUpdate;
    private bool _hasReward;

    private TimerEvent _timer;
    private bool _isChecked;


    //是否是启动更新
    private bool _isInternalUpdate;
    private bool _allResourceUpdateSuccessed;
    private List<int> _subLevelConfigs;
    private List<ItemInfo> _rewardList = new List<ItemInfo>();
    private bool _continueGame = true;


    private Dictionary<string,string> _updatingUIDic = new Dictionary<string,string>();

    private bool _isRegistLoginState;

    public string[] DownloadURL { get { string[] ret = _androidUrl; if (ret.Length == 0) ret = new string[]{string.Empty}; return ret; } }

    public bool ContinueGame { get { return _continueGame; } }

    public bool AllResourceUpdateSuccessed { get { return _allResourceUpdateSuccessed; } }

    public bool HasReward { get { return _hasReward; } }

    public List<ItemInfo> RewardList { get { return _rewardList; } }

    public string uiPrefabPath = "Prefabs/UI/GameUpdate/";

    public string updatePanelAB = "uiprefab.gameupdate";

    public string updatingPanelPrefab = "UI Root Updating";

    string[] updatePanelABDependcy =
    {
        "uiprefab.gameupdate",
        "assets.ui.atlas.main.otherui2",
        "assets.ui.fonts.fonts",
        "shader",
        "uiprefab.login"
    };

    public bool IsForceUpdate { get { return _isForceUpdate; } }

    protected override void Awake()
    {
        InitOtherConfig();

        InitUpdateConfig();

        StartGameUpdate();

        base.Awake();
    }

    protected override void OnDestroy()
    {
        GameInitializer initiailizer = GameInitializer.Instance;
        if (initiailizer != null)
        {
            initiailizer.GameLoadedEvent -= OnGameLoaded;
            initiailizer.GameInitEvent -= OnGameInit;
        }

        if (_isRegistLoginState && LoginManager.Instance != null)
        {
            LoginManager.Instance.OnLoginStateChangedEvent -= OnLoginStateChanged;
            _isRegistLoginState = false;
        }

        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.MainPlayer.OnPlayerInfoReceivedEvent -= OnPlayerInfoReceived;
        }

        ResourceUpdateManager resourceUpdateManager = ResourceUpdateManager.Instance;
        if (resourceUpdateManager != null)
        {
            resourceUpdateManager.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
            resourceUpdateManager.OnSubSuccessEvent -= OnSubSuccess;
        }

        base.OnDestroy();
    }

    //获取下载url
    public string GetNextDownloadURL()
    {
        var urls = DownloadURL;
        if (_curDownloadUrlId >= urls.Length) _curDownloadUrlId = 0; // 当索引大于或等于URL数目则重置为零
        var url = urls[_curDownloadUrlId];
        _curDownloadUrlId ++;
        return url;
    }

    private void InitOtherConfig()
    {
        LanUtil.curLanIndex = LanguageIndex;
        DebugMode debugMode = JsonUtility.Load<DebugMode>("Cache/DebugMode");
        if (debugMode != null) DebugMode.EnableDebug();

        Global.AUTO_GAME = isAutoGame;
        PlatformUtil.InitSDK();

        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
        int key = UnityEngine.Random.Range(-999999, 999999);
        ObscuredFloat.SetNewCryptoKey(key);
        ObscuredInt.SetNewCryptoKey(key);
        ObscuredString.SetNewCryptoKey(CRYPTO_KEY);
    }

    private void InitUpdateConfig()
    {
        if (disableUpdate)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Game update is disabled.");
            return;
        }

        Regex hulianwang = new Regex(@"^https.*");
        List<string> localPathList = new List<string>();
        for (int i = 0; i < downloadURL.Length; i++)
        {
            string url = downloadURL[i];
            if (string.IsNullOrEmpty(hulianwang.Match(url).ToString()))
            {
                localPathList.Add(url);
            }
        }
        _androidUrl = localPathList.ToArray();

        _isInternalUpdate = false;

        GameInitializer initializer = GameInitializer.Instance;
        initializer.GameLoadedEvent += OnGameLoaded;
        initializer.GameInitEvent += OnGameInit;

        initializer.gameObject.SetActive(false);

        ResourceUpdateManager.Instance.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
        ResourceUpdateManager.Instance.OnSubSuccessEvent += OnSubSuccess;

        AppConst.IsDisableUpdate = disableUpdate;
        AppConst.Channel = PlatformUtil.GetChannelLabel();
        AppConst.Country = country;
        AppConst.ResourceUrl = DownloadURL;
        AppConst.GameVersionUrl = gameVersionURL;
        AppConst.LocalAppVersion = AppVersion;

        _config = new AvengersGameUpdateConfig();
        _config.InitConfig();
        _config.CreateAllPackageFolder();
    }

    //更新页面的成功与失败
    public void StartGameUpdate()
    {
        if (disableUpdate)
        {
            if (Global.DEBUG)
                Debug.LogWarning("Game update is disabled.");
            StartCoroutine(WaitInitScreenResolution());
            return;
        }
        StartCoroutine(UpdateGame());
    }

    private IEnumerator WaitInitScreenResolution()
    {
        InitScreenResolution screenResolution = InitScreenResolution.Instance;
        if (screenResolution != null)
        {
            while (!screenResolution.IsSuccess)
            {
                yield return null;
            }
        }
    }

    private IEnumerator UpdateGame()
    {
        GameUpdateManager.Instance.Init(_config);
        LoadUpdatePanelAsync();

        InitScreenResolution screenResolution = InitScreenResolution.Instance;
        if(screenResolution != null)
        {
            while (!screenResolution.IsSuccess)
            {
                yield return null;
            }
        }
        GameUpdateManager.Instance.StartGameUpdate(GetUpdateWhiteFolder());
    }

    private string[] GetUpdateWhiteFolder()
    {
        int playerLevel = GameLogCacheManager.Instance.GetPlayerMaxLevel();
        List<int> configList = LoadSubPackLevelConfig();
        if (configList == null)
        {
            configList = new List<int>();
        }
        int index = 0;
        string[] whileList = new string[index + 1];
        for (int i = 0; i <= index; i++)
        {
            whileList[i] = _config.SubpackagesDirectorys[i];
        }
        return whileList;
    }

    //资源更新状态（work目录下）
    void OnResourUpdateStateChanged(GameUpdate.ResourceUpdateState state)
    {
        ResourceUpdateManager resourceUpdateManager = ResourceUpdateManager.Instance;

        if (_isInternalUpdate)
        {
            switch (state)
            {
                case GameUpdate.ResourceUpdateState.Inited:
                    break;
                case GameUpdate.ResourceUpdateState.Updating:
                    if (resourceUpdateManager.NeedUpdateCount > 0)
                    {
                        if (_isForceUpdate == true)
                        {
                            UIManager.Instance.OpenPanel(PanelType.ResourceUpdatePanel);
                        }

                        if (OnStartUpdateEvent != null)
                        {
                            OnStartUpdateEvent(_isForceUpdate);
                        }
                    }
                    break;
                case GameUpdate.ResourceUpdateState.Finished:
                    ResourceUpdateResult result = resourceUpdateManager.UpdateResult;

                    if (result != ResourceUpdateResult.Success)
                    {
                        if (OnStartUpdateEvent != null)
                        {
                            OnStartUpdateEvent(_isForceUpdate);
                        }

                        if (result == ResourceUpdateResult.NetworkOnlyReachableViaWWAN ||
                            result == ResourceUpdateResult.NetworkNotReachable)
                        {
                            if (!UIManager.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
                            {
                                if (_timer != null)
                                {
                                    _timer.Cancel();
                                    _timer = null;
                                    _timer = TimerEventMgr.Instance.Add(2, CheckUpdateResult);
                                }
                                else
                                {
                                    _timer = TimerEventMgr.Instance.Add(2, CheckUpdateResult);
                                }
                            }
                        }
                    }
                    else
                    {
                        _allResourceUpdateSuccessed = true;
                        if (_timer != null)
                        {
                            _timer.Cancel();
                            _timer = null;
                        }

                        if (OnRewardNoticeEvent != null)
                        {
                            OnRewardNoticeEvent();
                        }
                    }
                    break;
                case GameUpdate.ResourceUpdateState.Error:
                    break;
            }
        }
        else //启动更新
        { 
            if (state == GameUpdate.ResourceUpdateState.Finished)
            {
                ResourceUpdateResult result = resourceUpdateManager.UpdateResult;
                if (result == ResourceUpdateResult.Success)
                {
                    SaveUpdatingUI();

                    GameUpdateManager updateManager = GameUpdateManager.Instance;
                    SaveCfgOnUpdateOk("Assembly-CSharp.dll");
                    SaveCfgOnUpdateOk("Assembly-CSharp-firstpass.dll");
                    SaveCfgOnUpdateOk("Assembly-UnityScript.dll");

                    if (CheckNeedReStart("Assembly-CSharp.dll") ||
                        CheckNeedReStart("Assembly-CSharp-firstpass.dll") ||
                        CheckNeedReStart("Assembly-UnityScript.dll"))
                    {
                        updateManager.ResetartGame();
                    }
                    else if (!IsCfgLDExist("Assembly-CSharp.dll"))
                    {
                        string storagePath = Application.persistentDataPath;
                        string tips = string.Format("CfgLDnotFound:{0}", storagePath);
                        updateManager.OnCfgLDNotFund();
                    }
                    else
                    {
                        StartGame();
                    }
                }
            }
        }
    }

    //子包更新成功
    void OnSubSuccess(string subName, bool isDownload)
    {
        if (!_updateSuccessSub.Contains(subName))
        {
            _updateSuccessSub.Add(subName);
        }

        if (_isInternalUpdate)
        {
            int playerLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
            int index = GetSubMaxIndex(playerLevel, GetSubLevelConfigs());
            bool isContinue = true;
            for (int i = 0; i <= index; i++)
            {
				if (i >= _config.SubpackagesDirectorys.Length)
				{
					break;
				}
                string dir = _config.SubpackagesDirectorys[i];
                if (!_updateSuccessSub.Contains(dir))
                {
                    isContinue = false;
                }
            }
			Debug.Log("OnSubSuccess: _continueGame " + _continueGame + " subName " + subName + " playerLevel " + playerLevel);
            _continueGame = isContinue;
            if (OnContinueGameEvent != null)
            {
                OnContinueGameEvent(_continueGame);
            }
        }
    }

    public static void StartGame()
    {
        ResourceUpdateManager.Instance.UnloadAssetBundle();
        GameInitializer.Instance.gameObject.SetActive(true);
        MemoryManager.GCCollect();
    }

    void SaveUpdatingUI()
    {
        ResourceManagerImpl resourceManager = ResourceManagerImpl.Instance;

        _updatingUIDic.Clear();
        for (int i = 0; i < updatePanelABDependcy.Length; i++)
        {
            string assetName = updatePanelABDependcy[i];
            string resourceFileName = resourceManager.GetResourceFileName(assetName);
            bool isExternalPath = FileUtil.IsExternalPath(resourceFileName);
            string resourceFilePath = isExternalPath ? resourceFileName : string.Empty;
            _updatingUIDic.Add(assetName, resourceFilePath);
        }

        string jsonStr = JsonConvert.SerializeObject(_updatingUIDic);
        ResourceManager.SaveTextFile("Cache/UpdateAB", jsonStr);
    }

    public class InternalDllInfo
    {
        public string path;
        public long size;
        public string crc;

        public bool isSuccess = false;

        public InternalDllInfo(string[] strs)
        {
            try
            {
                path = strs[0];
                path = path.Trim();
                size = long.Parse(strs[1]);
                crc = strs[2];
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
                Debug.LogFormat("InternalDllInfo,Path:{0},Size:{1},Crc{2}", path, size, crc);
#endif
                isSuccess = true;

                if(path.Contains("Assembly-CSharp.dll"))
                {
                    Global.mono_load_dll_path= path;
                }
            }
            catch (Exception e)
            {
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
                Debug.LogErrorFormat("InternalDllInfo read failed!,error:{0}", e.ToString());                
#endif
                isSuccess = false;
            }
        }
    }

    private bool IsCfgLDExist(string dllName)
    {
        string loadPath = string.Format("{0}/{1}.cfg.ld", Application.persistentDataPath, dllName);
        Debug.LogFormat("GetInternalDllInfo,LoadPath:{0}", loadPath);
        if (System.IO.File.Exists(loadPath) == false)
        {
            return false;
        }

        return true;
    }

    //成功更新后保存cfg到可写目录
    private void SaveCfgOnUpdateOk(string dllname)
    {
        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        string resourceAssetName = ResourceManagerImpl.Instance.GetResourceFileName(dllname).Trim() + '\0';
        string savePath = string.Format("{0}/{1}.cfg", Application.persistentDataPath, dllname);

        GameUpdate.IResource localResourceInfo = ResourceManagerImpl.Instance.GetResourceFileInfo(dllname);
        if (localResourceInfo != null)
        {
            if (string.IsNullOrEmpty(resourceAssetName) == false)
            {
                string tempStr = string.Format("Assembly-CSharp! path:{0}", resourceAssetName);
                Debug.Log(tempStr);

                System.IO.File.WriteAllBytes(savePath, encoding.GetBytes(resourceAssetName));
            }
        }

        Debug.LogFormat("SaveCfgOnUpdateOk,DllName:{0},Path:{1},SavePath:{2}",dllname, resourceAssetName, savePath);
    }

    /// <summary>
    /// 获取内置dll的信息
    /// </summary>
    private InternalDllInfo GetInternalDllInfo(string dllName)
    {
        string loadPath = string.Format("{0}/{1}.cfg.ld", Application.persistentDataPath, dllName);
        Debug.LogFormat("GetInternalDllInfo,LoadPath:{0}", loadPath);
        if (IsCfgLDExist(dllName))
        {
            Debug.Log("GetInternalDllInfo file is exists");
            return new InternalDllInfo(System.IO.File.ReadAllLines(loadPath, System.Text.Encoding.UTF8));
        }
        else
        {
            Debug.Log("GetInternalDllInfo file is not exists");
            return null;
        }
    }
    

    private bool CheckNeedReStart(string dllname)
    {
        var dllInfo = GetInternalDllInfo(dllname);
        if (dllInfo == null || dllInfo.isSuccess == false)
        {
            Debug.LogFormat("DllInfoIsNull,DllName:{0}",dllname);
            return false;
        }
        else
        {
            Debug.LogFormat("dllInfo path:{0} size:{1} crc:{2}", dllInfo.path, dllInfo.size, dllInfo.crc);
        }

        string resourceAssetName = ResourceManagerImpl.Instance.GetResourceFileName(dllname);
        GameUpdate.IResource localResourceInfo = ResourceManagerImpl.Instance.GetResourceFileInfo(dllname);

        // 更新文件的路径不一致，需要重启游戏
        if (localResourceInfo != null && resourceAssetName != string.Empty)
        {
            Debug.LogFormat("Path:{0},dllPath:{1}",resourceAssetName,dllInfo.path);
            if (resourceAssetName == dllInfo.path && !dllInfo.path.Equals("fail"))
            {
                Debug.LogFormat("Path is Equal!");
                return false;
            }
            else if (dllInfo.size == localResourceInfo.Size && dllInfo.crc == localResourceInfo.CRC)
            {
                Debug.LogFormat("Size && CRC is Equal!");
                return false;
            }
            else
            {
                Debug.LogFormat("resInfo path:{0} size:{1} crc:{2}", resourceAssetName, localResourceInfo.Size, localResourceInfo.CRC);
                return true;
            }
        }
        return false;
    }

    //加载更新资源页面
    private void LoadUpdatePanelAsync()
    {
        if (_isUpdatingPanelLoaded)
        {
            return;
        }

        GameUpdate.ResourceUpdateManager resouceManager = ResourceUpdateManager.Instance;
        resouceManager.LoadPrefabAsync<Transform>(updatePanelAB, updatingPanelPrefab, updatePanelABDependcy, OnLoadUpdatePanel);
    }

    void OnLoadUpdatePanel(UObject prefab, object param = null)
    {
        GameObject obj = prefab as GameObject;
        if(obj != null)
        {
            ResourcesManager.CreateInstance(obj);
        }

        Transform updatingRoot = obj.GetComponent<Transform>();
        updatingRoot.gameObject.SetActive(true);

        _isUpdatingPanelLoaded = true;
    }

    //读取子包配置
    private List<int> LoadSubPackLevelConfig()
    {
        Debug.Log("LoadSubPackLevelConfig");
        List<int> configList = JsonUtility.Load<List<int>>("Cache/SubLevelCache");
        if(configList == null)
        {
            Debug.Log("SUB_LEVEL_CACHE is null");
        }
        return configList;
    }

    //保存子包配置
    private void SaveSubPackLevelConfig()
    {
        Debug.Log("Save SaveSubPackLevelConfig");
        ResourceUpdateSetting setting = ConfigManager.Instance.ResourceUpdateSetting.GetConfigById(1);
        List<int> list = new List<int>();
        for (int i = 0; i < setting.PlayerLevel.Length; i++)
        {
            list.Add(setting.PlayerLevel[i]);
        }
        JsonUtility.Save<List<int>>("Cache/SubLevelCache", list);
    }

    //获取到要下载的子包大小下标
    private int GetSubMaxIndex(int playerLevel, List<int> configList)
    {
        int index = 0;
        for (int i = 0; i < configList.Count; i++)
        {
            Debug.Log("GetSubMaxIndex config:  " + configList[i]);
            if (configList[i] > playerLevel)
            {
                break;
            }
            index = i;
        }

        Debug.Log("GetSubMaxIndex " + index + "__" + playerLevel);
        return index;
    }

    void OnGameLoaded()
    {
        if (_isRegistLoginState)
        {
            return;
        }

        LoginManager.Instance.OnLoginStateChangedEvent += OnLoginStateChanged;
        _isRegistLoginState = true;
    }

    void OnGameInit()
    {
        Protocol protocol = UnityNetWork.Instance.Protocol;
        protocol.OnResGetResourceUpdateRewardMessage += ResGetResourceUpdateRewardMsg;
        protocol.OnResResourceUpdateRewardInitMessage += ResResourceUpdateRewardInitMsg;
        if (AppConst.IsDisableUpdate)
        {
            return;
        }
        
        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
            gameManager.MainPlayer.OnPlayerInfoReceivedEvent += OnPlayerInfoReceived;
        }

        LevelManager levelManager = LevelManager.Instance;
        levelManager.LevelStartEvent += LevelStart;
    }

    private void OnLoginStateChanged(LoginState state)
    {
        if (state == LoginState.GameStart)
        {
            SaveSubPackLevelConfig();
            ResourceUpdateSetting setting = ConfigManager.Instance.ResourceUpdateSetting.GetConfigById(1);
            if (setting == null)
            {
                Debug.LogWarning("ResourceUpdateSetting config is null");
                return;
            }
			_subLevelConfigs = new List<int>();
            for (int i = 0; i < setting.PlayerLevel.Length; i++)
            {
                _subLevelConfigs.Add(setting.PlayerLevel[i]);
            }
        }
    }

    private List<int> GetSubLevelConfigs()
    {
        Debug.Log("GetSubLevelConfigs");
		if (_subLevelConfigs == null)
        {
			ResourceUpdateSetting setting = ConfigManager.Instance.ResourceUpdateSetting.GetConfigById(1);
			if (setting == null)
			{
				Debug.LogWarning("ResourceUpdateSetting config is null");
				return null;
			}
			_subLevelConfigs = new List<int>();
			for (int i = 0; i < setting.PlayerLevel.Length; i++)
			{
				_subLevelConfigs.Add(setting.PlayerLevel[i]);
			}
            return _subLevelConfigs;
        }
        else
        {
            return _subLevelConfigs;
        }
    }

    private void ResGetResourceUpdateRewardMsg(Message message)
    {
        var msg = message as ResGetResourceUpdateRewardMessage;
        if (msg.Result == 0)
        {
            _hasReward = false;
            //刷新奖励列表
            if (OnReceiveRewardEvent != null)
            {
                OnReceiveRewardEvent();
            }

            if (OnRewardStateEvent != null)
            {
                OnRewardStateEvent();
            }
        }
        else if (msg.Result == 1)
        {
            _hasReward = false;
            if (OnRewardStateEvent != null)
            {
                OnRewardStateEvent();
            }
        }
        else
        {
            if(Global.DEBUG)
                Debug.LogWarning("ResGetResourceUpdateRewardMessage result error: " + msg.Result);
        }
    }

    private void ResResourceUpdateRewardInitMsg(Message message)
    {
        var msg = message as ResResourceUpdateRewardInitMessage;
        _hasReward = msg.State == 0;

        _rewardList = msg.GetRewardList();

        if (OnRewardStateEvent != null)
        {
            OnRewardStateEvent();
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type != PlayerAttributeType.Level || _allResourceUpdateSuccessed)
        {
            return;
        }

        CheckPlayerLevel();
    }

    private void OnPlayerInfoReceived()
    {
        CheckPlayerLevel();
    }

    private void CheckPlayerLevel()
    {
        int playerLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;

        int index = GetSubMaxIndex(playerLevel, GetSubLevelConfigs());
        bool isContinue = true;
        for (int i = 0; i <= index; i++)
        {
			if (i >= _config.SubpackagesDirectorys.Length)
			{
				break;
			}
            string dir = _config.SubpackagesDirectorys[i];
            if (!_updateSuccessSub.Contains(dir))
            {
                isContinue = false;
                break;
            }
        }
		Debug.Log("CheckPlayerLevel: _continueGame " + _continueGame + " Playerlevel " + playerLevel);
        _continueGame = isContinue;
        if (!_continueGame)
        {
            ContinueForceUpdate();
        }
    }

    public void ContinueForceUpdate()
    {
        GameUpdate.ResourceUpdateManager resourceUpdateManager = ResourceUpdateManager.Instance;
        ResourceUpdateState state = resourceUpdateManager.UpdateState;
        ResourceUpdateResult result = resourceUpdateManager.UpdateResult;
        if (state == ResourceUpdateState.Updating)
        {
            _isForceUpdate = true;
            if (!UIManager.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
            {
                UIManager.Instance.OpenPanel(PanelType.ResourceUpdatePanel);

                
            }
            if (OnStartUpdateEvent != null)
            {
                OnStartUpdateEvent(_isForceUpdate);
            }
        }
        else if (state == ResourceUpdateState.Finished)
        {
            if (result != ResourceUpdateResult.Success)
            {
                ForceUpdate();
            }
        }
    }

    private void LevelStart()
    {
        if (LevelManager.Instance.IsMainLevel)
        {
            CheckUpdate();
        }
    }

    //进入关卡
    private void CheckUpdate()
    {
        if (_isChecked)
        {
            return;
        }

        ResourceUpdateSetting setting = ConfigManager.Instance.ResourceUpdateSetting.GetConfigById(1);

        LoginManager loginManager = LoginManager.Instance;

        int playerLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        List<int> configList = GetSubLevelConfigs();
        if (configList == null)
        {
            configList = new List<int>();
        }
        int maxSubIndex = GetSubMaxIndex(playerLevel, configList);
        for (int i = 0; i < _updateSuccessSub.Count; i++)
        {
            Debug.Log("_updateSuccessSub: " + _updateSuccessSub[i]);
        }
        for (int i = 0; i < _config.SubpackagesDirectorys.Length; i++)
        {
            Debug.Log("SubpackagesDirectorys: " + _config.SubpackagesDirectorys[i]);
        }
        bool isForceUpdate = false;
        for (int i = 0; i <= maxSubIndex; i++)
        {
			if (i >= _config.SubpackagesDirectorys.Length)
			{
				break;
			}
            if (!_updateSuccessSub.Contains(_config.SubpackagesDirectorys[i]))
            {
                isForceUpdate = true;
                break;
            }
        }

        if (isForceUpdate)
        {
            ForceUpdate();
        }
        else
        {
            BackgroundUpdate();
        }

        _isChecked = true;
    }

    //后台更新
    public void BackgroundUpdate()
    {
        _isForceUpdate = false;
        Debug.Log("GameSub BackgroundUpdate");
        StartResouceUpdate();
    }

    //强制更新
    public void ForceUpdate()
    {
        _isForceUpdate = true;
        Debug.Log("GameSub   ForceUpdate");
        StartResouceUpdate();
    }

    public void StartResouceUpdate()
    {
        _isInternalUpdate = true;

        ResourceUpdateManager.Instance.Init(GameUpdateManager.Instance.ServerGameResourceFile, _config);
        ResourceUpdateManager.Instance.StartResourceUpdate(null);
    }

    public void ContinueStartUpdateByVia()
    {
        _config.SetIsAllowViaWWW(true);
        ResourceUpdateManager resourceUpdateManager = ResourceUpdateManager.Instance;
        resourceUpdateManager.StartUpdateNeedResourceFile();
    }

    private void CheckUpdateResult()
    {
        if (!UIManager.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
        {
            ResourceUpdateManager resourceUpdateManager = ResourceUpdateManager.Instance;
            ResourceUpdateState state = resourceUpdateManager.UpdateState;
            ResourceUpdateResult result = resourceUpdateManager.UpdateResult;
            if (state == ResourceUpdateState.Finished)
            {
                if (result == ResourceUpdateResult.NetworkNotReachable ||
                    result == ResourceUpdateResult.NetworkOnlyReachableViaWWAN)
                {
                    if (Application.internetReachability == UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                            ResourceUpdateManager.Instance.StartResourceUpdate(null);
                        _timer.Cancel();
                        _timer = null;
                    }
                }
            }
        }
        else
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public void ReqReward()
    {
        if (_hasReward == false || _allResourceUpdateSuccessed == false)
        {
            return;
        }
        ReqGetResourceUpdateRewardMessage msg = new ReqGetResourceUpdateRewardMessage();
        UnityNetWork.Instance.SendMessage(msg);
    }
}

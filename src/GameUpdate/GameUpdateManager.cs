/*
 * Runs the startup update check. It posts device and version details to the version URL, parses
 * the reply into a GameVersion, and optionally has ResourceUpdateManager release assets. It then
 * either downloads and installs a newer app package or hands over to ResourceUpdateManager for
 * resource updates. Each step reports through UpdateState, whose setter raises
 * OnGameUpdateStateChangedEvent, and leaves its outcome in UpdateResult. Init must run before
 * StartGameUpdate. A JSON file in the external app directory records the target app version and
 * whether an install was attempted, so a partial download can resume on a later run.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Security;
using System.Text;
using GameUpdate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameUpdate
{
    /// <summary>
    /// 游戏资源版本更新管理类
    /// </summary>
    public class GameUpdateManager : Singleton<GameUpdateManager>
    {
        public event Callback<GameUpdateState> OnGameUpdateStateChangedEvent;
        public event Callback<long> OnAppUpdateProgressEvent;
        public event Callback OnRestartGameEvemt;
        
		public event Callback OnCfgLDNotFundEvent;
        private GameUpdateConfig _gameUpdateConfig;
        private GameUpdateState _updateState;
        private GameUpdateResult _updateResult;
        /// <summary>
        /// Says which check failed when UpdateResult is VerifyFailed; the other failure paths leave
        /// it unchanged.
        /// </summary>
        public VerifyFailedType VerifyFailedType { get { return _verifyFailedType; } }
        private VerifyFailedType _verifyFailedType;
        /// <summary>
        /// Kept from StartGameUpdate and passed on to ResourceUpdateManager.StartResourceUpdate.
        /// </summary>
        private string[] _whiteDirectories;
        private GameVersion _serverGameVersion;


        private string _serverGameResourceFile;
        /// <summary>
        /// Timeout in milliseconds for the request that reads the app package size.
        /// </summary>
        private const uint MAX_WAIT_TIME = 10000;

        #region 游戏app包更新信息
        private long _appSize;
        private long _updateAppSize;
        private IResourceManager _resourceMgr;
        private IResourceDownloadManager _resourceDownloadMgr;
        private string _newAppUrl = string.Empty;
        private long _currentUpdateSize = 0;
        private float _startDownloadTime = 0;
        /// <summary>
        /// Scales the raw estimate in GetRemaintTime down by 20 percent.
        /// </summary>
        private const float SPEED_PARAM = 0.8f;
		/// <summary>
		/// Loaded by LoadAppConfig and rewritten by WriteAppConfig. StartUpdateNewApp reads it to
		/// decide which files to keep.
		/// </summary>
		private AppInstallInfo _installInfo;

        /// <summary>
        /// Reused for every path this class builds, so each use resets Length to 0 first.
        /// </summary>
        private StringBuilder _stringBuilder = new StringBuilder();
        private string _appFileName = string.Empty;
		/// <summary>
		/// Contents of GameApkConfig.txt: the app version running when the download started, the
		/// server app version being fetched, and an install count that is 1 once an install has
		/// been launched and 0 otherwise.
		/// </summary>
		public class AppInstallInfo
		{
			public int localAppVersion; 
			public int newAppVersion; 
			public int installCount;    
		}
        #endregion
        #region 外部使用接口
        /// <summary>
        /// 当前更新状态
        /// </summary>
        public GameUpdateState UpdateState
        {
            get { return _updateState; }
            private set
            {
                // Setting the same state again is ignored, so listeners only hear real changes.
                if (_updateState == value)
                {
                    return;
                }

                _updateState = value;
                if (OnGameUpdateStateChangedEvent != null)
                {
                    OnGameUpdateStateChangedEvent(_updateState);
                }
            }
        }

        public GameUpdateResult UpdateResult
        {
            get
            {
                return _updateResult;
            }
        }

		public string NewAppUrl
		{
			get 
			{ 
				return _newAppUrl;
			}
		}

		public string ServerGameResourceFile
		{
			get
			{
				return _serverGameResourceFile;
			}		
		}

		#endregion

		/// <summary>
		/// 初始化游戏更新器，在调用之前，先构造各个config对象。
		/// </summary>
		/// <param name="config">Config.</param>
		public void Init(GameUpdateConfig config)
		{
			// Clear also nulls the config, so the new config must be assigned after it.
			Clear();
			_gameUpdateConfig = config;
		}

		/// <summary>
		/// 清空上次内容
		/// </summary>
		private void Clear()
		{
			this._whiteDirectories = null;
			this._gameUpdateConfig = null;
			this._serverGameVersion = null;
			this._newAppUrl = string.Empty;
		}

        /// <summary>
        /// 启动自动检查更新，先检查app更新，再检查资源更新
        /// </summary>
        public void StartGameUpdate(string[] whiteDirectory = null)
        {
            this._whiteDirectories = whiteDirectory;
            // -1 is the GameUpdateConfig default, meaning InitConfig never set a version, so the
            // update ends at once with InitFailed.
            if (_gameUpdateConfig.LocalAppVersion == -1)
            {
                _updateResult = GameUpdateResult.InitFailed;
                UpdateState = GameUpdateState.Finished;
                return;
            }

            StartCoroutine(DownloadServerGameVerion());
        }
     
        /// <summary>
        /// 获取版本配置文件
        /// </summary>
        /// <returns></returns>
        private IEnumerator DownloadServerGameVerion()
        {
            UpdateState = GameUpdateState.UpdateInit;
			StringBuilder sb = new StringBuilder();
			sb.Length = 0;
			// The body is form-encoded, with gameAlias, channelKey, country, deviceId and
			// appVersion joined by '&'.
			sb.AppendFormat("gameAlias={0}", _gameUpdateConfig.GameAlias);
			sb.AppendFormat("&channelKey={0}", _gameUpdateConfig.Channel);
			sb.AppendFormat("&country={0}", _gameUpdateConfig.Country);
			sb.AppendFormat("&deviceId={0}", _gameUpdateConfig.DeviceId);
			sb.AppendFormat ("&appVersion={0}", _gameUpdateConfig.LocalAppVersion);
			string postContent = sb.ToString ();
            Debug.Log(string.Format("GameVersionUrl:{0}?{1}", _gameUpdateConfig.GameVersionUrl, postContent));
			var headers = new System.Collections.Generic.Dictionary<string, string>();
			headers["Content-Type"] = "application/x-www-form-urlencoded";
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(postContent);
            // Passing a body makes WWW send a POST, using the form content type set in the
            // headers.
            var www = new WWW(_gameUpdateConfig.GameVersionUrl, bytes, headers);
            yield return www;
            // && binds tighter than ||, so this fails either on a non-empty error or on an empty
            // reply even when no error is set.
            if (www.error != null && string.Empty != www.error || www.text==string.Empty)
            {
				_updateResult = GameUpdateResult.VerifyFailed;
				_verifyFailedType = VerifyFailedType.DownloadServerGameVerionErrorOrEmptyContent;
                UpdateState = GameUpdateState.Finished;
                
				string errorDes = string.IsNullOrEmpty(www.error)? string.Empty:www.error;
				string text = www.text;
				Debug.LogFormat("DownloadServerGameVerion faild errorDes : {0}, text:{1}", errorDes, text);
                yield break;
            }

            OnDownloadedGameVersion(www.text);
            yield return null;
        }

		/// <summary>
		/// 获取到资源文件信息
		/// </summary>
		/// <param name="content">Content.</param>
		private void OnDownloadedGameVersion(string content)
		{
			// Every failure below ends the same way: VerifyFailed, a specific VerifyFailedType,
			// then state Finished.
			if (string.IsNullOrEmpty(content))
			{
				Debug.LogWarning("failed download game version server content is empty");
				_updateResult = GameUpdateResult.VerifyFailed;
				_verifyFailedType = VerifyFailedType.DownloadServerGameVerionEmptyContent;
				UpdateState = GameUpdateState.Finished;
				return;
			}

			JObject jObj;
			int code;
			try
			{
				// The reply is a JSON envelope with an integer "code", where 0 means success, and
				// a "data" string holding the version JSON. A missing or non-numeric code throws
				// here and is treated as a parse error.
				jObj = JObject.Parse(content);
				code = (int)jObj["code"];
			}
			catch(Exception exp)
			{
				Debug.LogWarning("OnDownloadedGameVersion parse error: "+exp.Message);
				_updateResult = GameUpdateResult.VerifyFailed;
				_verifyFailedType = VerifyFailedType.DownloadServerGameVerionError;
				UpdateState = GameUpdateState.Finished;
				return;
			}
			if (code!=0)
			{
				Debug.LogWarningFormat("OnDownloadedGameVersion code:{0}", code);
				_updateResult = GameUpdateResult.VerifyFailed;
				_verifyFailedType = VerifyFailedType.DownloadServerGameVerionCodeInvalid;
				UpdateState = GameUpdateState.Finished;
                return;
			}

			string gameVersion = (string)jObj["data"];
            try
			{
                // Every backslash is stripped from the data string before it is deserialized into
                // GameVersion.
                _serverGameVersion = JsonConvert.DeserializeObject<GameVersion>(
                    gameVersion.Replace("\\", string.Empty));
            }
			catch(Exception exp)
			{
				Debug.LogWarning("DownloadedGameVersion error: "+exp.Message);
				_updateResult = GameUpdateResult.VerifyFailed;
				_verifyFailedType = VerifyFailedType.DownloadServerGameVerionError;
				UpdateState = GameUpdateState.Finished;
                return;
			}
			// Cached in AppConst so other code can read the server version without repeating the
			// request.
			AppConst.ServerGameVersionCache = _serverGameVersion;
			_serverGameResourceFile = _serverGameVersion.GetResourceListFileName();
			Debug.LogFormat("_serverGameVersion appVersion:{0} resourceVersion:{1}, appUrl:{2}, isTest:{3}, isReleaseAssets:{4}", 
                _serverGameVersion.AppVersion, _serverGameVersion.ResourceVersion, _serverGameVersion.AppUrl, _serverGameVersion.IsTest, _serverGameVersion.IsReleaseAssets);
			Debug.LogFormat("gameUpdateConfig localAppVersion:{0}", _gameUpdateConfig.LocalAppVersion);
			_newAppUrl = _serverGameVersion.AppUrl;

            //判断释放资源
            if (_serverGameVersion.IsReleaseAssets == 1)
            {
                // When IsReleaseAssets is 1, ResourceUpdateManager releases assets first, and the
                // version check resumes in OnReleaseAssetsFinish.
                UpdateState = GameUpdateState.ReleaseAssets;
                Singleton<ResourceUpdateManager>.Instance.Init(_serverGameResourceFile, _gameUpdateConfig);
                // The handler is attached before ReleaseAssets is called, so a finish raised
                // during that call is still caught.
                Singleton<ResourceUpdateManager>.Instance.OnReleaseAssetsFinishEvent += OnReleaseAssetsFinish;
                Singleton<ResourceUpdateManager>.Instance.ReleaseAssets();

                return;
            }

            // Only a strictly newer server app version triggers a download; an equal or lower one
            // goes straight to the resource update.
            if (_gameUpdateConfig.LocalAppVersion < _serverGameVersion.AppVersion)
            {
				// LoadAppConfig must come first because StartUpdateNewApp reads _installInfo.
				LoadAppConfig();

				DownloadNewApp();
			}
            else
            {
				//无需更新app，下一步检测资源的更新
                _updateResult = GameUpdateResult.Success;
                // Finished here closes the app phase with Success; the resource phase that follows
                // runs in ResourceUpdateManager.
                UpdateState = GameUpdateState.Finished;
                StartResourceUpdate();
            }
        }

        private void OnReleaseAssetsFinish(bool isFinished)
        {
            // Unsubscribes first, so a later ReleaseAssets run does not call this handler twice.
            Singleton<ResourceUpdateManager>.Instance.OnReleaseAssetsFinishEvent -= OnReleaseAssetsFinish;
            if (!isFinished)
            {
                _updateResult = GameUpdateResult.ReleaseAssetsFailed;
                UpdateState = GameUpdateState.Finished;
            }
            else
            {
                if (_gameUpdateConfig.LocalAppVersion < _serverGameVersion.AppVersion)
                {
                    LoadAppConfig();

                    DownloadNewApp();
                }
                else
                {
                    //无需更新app，下一步检测资源的更新
                    _updateResult = GameUpdateResult.Success;
                    UpdateState = GameUpdateState.Finished;
                    StartResourceUpdate();
                }
            }
        }

        #region 游戏资源的检查更新

		/// <summary>
		/// 开始检查资源更新（主要是Assets/AssetBundles/下的资源）
		/// </summary>
        public void StartResourceUpdate()
        {
            ResourceUpdateManager instance = Singleton<ResourceUpdateManager>.Instance;
            // Init is repeated here because this public method can be reached without the release
            // step having run.
            instance.Init(_serverGameResourceFile, _gameUpdateConfig);
            instance.StartResourceUpdate(_whiteDirectories);
        }
        #endregion

        #region 游戏app包体的检查更新
        /// <summary>
        /// 游戏更新大小
        /// </summary>
        public long CurrentUpdateSize
        {
            get
            {
                return _currentUpdateSize;
            }
        }

        /// <summary>
        /// app包的更新大小
        /// </summary>
        public long UpdateAppSize
        {
            get
            {
                return _updateAppSize;
            }
        }

        /// <summary>
        /// 下载新的app
        /// </summary>
        public void DownloadNewApp()
        {
            // When the URL matches ResourceDownloadManagerImpl.httpsReg, that class's certificate
            // check is installed on ServicePointManager, which applies to every HttpWebRequest in
            // the process.
            if(!string.IsNullOrEmpty(ResourceDownloadManagerImpl.httpsReg.Match(_newAppUrl).ToString()))
			{
				ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ResourceDownloadManagerImpl.CheckValidationResult);
			}
            HttpWebRequest request = null;
            try
            {
                UpdateState = GameUpdateState.CheckAppSize;
                // This request only reads ContentLength as the package size. The body is never
                // read, and the finally block aborts the request.
                request = (HttpWebRequest)WebRequest.Create(_newAppUrl);
                request.ProtocolVersion = HttpVersion.Version11;
                request.Timeout = (int)MAX_WAIT_TIME;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                _appSize = response.ContentLength;
                // StartUpdateNewApp runs inside the try, so an exception thrown from it also ends
                // the update as UpdatingFailed.
                StartUpdateNewApp();
            }
            catch (Exception)
            {
                _updateResult = GameUpdateResult.UpdatingFailed;
                UpdateState = GameUpdateState.Finished;
            }
            finally
            {
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        /// <summary>
        /// The parameter sets whether downloading over a carrier data network is allowed.
        /// </summary>
        public void StartUpdateNewApp(bool isAllowViaWWW = false)
        {
            _resourceMgr = Singleton<ResourceManagerImpl>.Instance;
            _resourceDownloadMgr = Singleton<ResourceDownloadManagerImpl>.Instance;

            if (!CanDownloadCurNetWork(isAllowViaWWW))
            {
                return;
            }

            int splashIndex = _newAppUrl.LastIndexOf('/');
            _appFileName = _newAppUrl.Substring(splashIndex + 1);

            _stringBuilder.Length = 0;
            string tmpAppFileName = _stringBuilder.Append(_appFileName).Append(GameUpdateConfig.CACHE_SUFFIX).ToString();

            _stringBuilder.Length = 0;
			string rootPath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(_gameUpdateConfig.ExternalAppDirectory).ToString();
			// Everything in the app directory is deleted when the server version differs from the
			// recorded one or an install was already attempted. Otherwise the package, its partial
			// .tmp file and the config file are kept so the download can resume.
			bool deleteAll = _serverGameVersion.AppVersion != _installInfo.newAppVersion || _installInfo.installCount>0;
			foreach (string path in FileUtil.GetAllFiles(rootPath))
            {
				if (!deleteAll)
				{
					// 只删除旧版本和错误的安装包
					string fileName = path.Substring(path.LastIndexOf('/')+1);
					if (fileName == _appFileName || fileName==tmpAppFileName || fileName==GameUpdateConfig.GAME_APK_CONFIG)
						continue;
				}
                FileUtil.DeleteFile(path);
            }

            _stringBuilder.Length = 0;
            string targetFilePath = _stringBuilder.Append(rootPath).Append(tmpAppFileName).ToString();
            // The size of the partial .tmp file sets how much is left; for example, a 100 MB
            // package with 60 MB already on disk leaves 40 MB.
            long existSize = _resourceMgr.GetExternalFileSize(_gameUpdateConfig.ExternalAppDirectory, tmpAppFileName);
            _updateAppSize = _appSize - existSize;
            // Zero left means the temp file is complete. It is renamed to the final name and
            // installed, then recorded with installCount 1, and the app quits.
            if (_updateAppSize == 0)
            {
				// 文件已经下载完成(直接拷贝文件到位，安装并退出)
				_stringBuilder.Length = 0;
				string finalFilePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(_gameUpdateConfig.ExternalAppDirectory)
					.Append(_appFileName).ToString();
				FileUtil.MoveFile(targetFilePath, finalFilePath);
				InstallApp();
				WriteAppConfig( _gameUpdateConfig.LocalAppVersion,_serverGameVersion.AppVersion,1);
                _updateResult = GameUpdateResult.Success;
                UpdateState = GameUpdateState.Finished;
				// 这是现阶段唯一需要强制剔除用户重启的触发点
				Application.Quit();
                return;
            }
			else if(_updateAppSize<0)
			{
				// 容错处理
				FileUtil.DeleteFile(targetFilePath);
			}

            int freeSize = _resourceMgr.GetExternalFreeSize();
            // The byte count is divided by 1048576 to compare in megabytes; for example, 52428800
            // remaining bytes need 50 free.
            if (_updateAppSize / 1048576f > freeSize)
            {
                _updateResult = GameUpdateResult.NoFreeSpace;
                UpdateState = GameUpdateState.Finished;
                return;
            }

			// Written with installCount 0 before downloading, so a restart for the same server
			// version keeps the partial file instead of wiping it.
			WriteAppConfig( _gameUpdateConfig.LocalAppVersion,_serverGameVersion.AppVersion,0);


            UpdateState = GameUpdateState.Updating;
            // Start time for GetRemaintTime, which returns 0 while this is still 0.
            _startDownloadTime = Time.realtimeSinceStartup;
            Singleton<ResourceDownloadManagerImpl>.Instance.StartDownload(_appFileName, _newAppUrl.Substring(0, splashIndex + 1), _gameUpdateConfig.ExternalAppDirectory, _appSize);
            // These listeners hear every resource the download manager finishes, which is why the
            // finish handler checks the file name.
            Singleton<ResourceDownloadManagerImpl>.Instance.AddAllResourceProgressListen(OnDownloadedAppFileFinish, OnDownloadeProgress);
        }

        /// <summary>
        /// 下载app包完成,（替换原有的app包并安装。。。并Quit退出重启游戏）
        /// </summary>
        private void OnDownloadedAppFileFinish(string fileName, long size, bool isSuccess, string error)
        {
            if (fileName != _appFileName)
            {
                return;
            }
            if (!isSuccess)
            {
                _updateResult = GameUpdateResult.UpdatingFailed;
                UpdateState = GameUpdateState.Finished;
                return;
            }
            else
            {
                _updateResult = GameUpdateResult.Success;
                // State and result are set before installing because Application.Quit follows
                // straight after.
                UpdateState = GameUpdateState.Finished;
				// 这是现阶段唯一需要强制剔除用户重启的触发点
				InstallApp();
				WriteAppConfig( _gameUpdateConfig.LocalAppVersion, _serverGameVersion.AppVersion,1);
                Application.Quit();

            }
        }

        private void OnDownloadeProgress(int curDownloadingCount, long downloadDelta)
        {
            // The reported value is stored as the bytes downloaded so far, not added to a running
            // total.
            _currentUpdateSize = downloadDelta;
            if (OnAppUpdateProgressEvent != null)
            {
                OnAppUpdateProgressEvent(_currentUpdateSize);
            }
        }

        /// <summary>
        /// 获取剩余下载时间
        /// </summary>
        /// <returns>秒数</returns>
        public int GetRemaintTime()
        {
            if (_startDownloadTime == 0)
            {
                return 0;
            }
            float curTime = Time.realtimeSinceStartup;
            // Example: 20 MB done 10 s after the start gives 2 MB/s. With an 80 MB update, 60 MB
            // remain, which is 30 s, and the result is 30 × 0.8 = 24.
            float speed = (_currentUpdateSize) / (curTime - _startDownloadTime);
            return (int)(((UpdateAppSize - _currentUpdateSize) / speed) * SPEED_PARAM);

        }

		private void WriteAppConfig(int localVersion,int serverVersion,int installCount)
		{
			// _installInfo must already exist, so LoadAppConfig has to run before any write.
			_installInfo.localAppVersion = localVersion;
			_installInfo.newAppVersion = serverVersion;
			_installInfo.installCount = installCount;

			string content = JsonConvert.SerializeObject(_installInfo);
            
			_stringBuilder.Length = 0;
			string finalFilePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(_gameUpdateConfig.ExternalAppDirectory)
				.Append(GameUpdateConfig.GAME_APK_CONFIG).ToString();
            
			FileUtil.SaveTextFile(finalFilePath,content);
		}

		private void LoadAppConfig()
		{
			_stringBuilder.Length = 0;
			string finalFilePath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(_gameUpdateConfig.ExternalAppDirectory)
				.Append(GameUpdateConfig.GAME_APK_CONFIG).ToString();

			string content = FileUtil.LoadTextFile(finalFilePath);
			// With no saved content, a fresh record is made for the current local and server
			// versions with installCount 0, so StartUpdateNewApp keeps matching files.
			if (string.Empty != content)
			{	
				_installInfo = JsonConvert.DeserializeObject<AppInstallInfo>(content);
			}
			else
			{
				_installInfo = new AppInstallInfo();
				_installInfo.localAppVersion = _gameUpdateConfig.LocalAppVersion;
				_installInfo.newAppVersion = _serverGameVersion.AppVersion;
				_installInfo.installCount = 0;
			}
		}


        #endregion
        #region help method

        /// <summary>
        /// resource download current network reachable limit
        /// 游戏资源下载必须符合下载规则
        /// </summary>
        private bool CanDownloadCurNetWork(bool isAllowViaWWW)
        {
            // The flag is pushed into the download manager first and then read back from it for
            // the carrier-network check.
            _resourceDownloadMgr.AllowDownloadFromWWAN = isAllowViaWWW;
            UnityEngine.NetworkReachability curReachable = _resourceDownloadMgr.GetCurReachabilityStatus();
            // No network ends with NetworkNotReachable. A carrier connection ends with
            // NetworkOnlyReachableViaWWAN unless it was allowed. Any other state passes.
            if (curReachable == UnityEngine.NetworkReachability.NotReachable)
            {
                _updateResult = GameUpdateResult.NetworkNotReachable;
                UpdateState = GameUpdateState.Finished;
                return false;
            }
            else if (curReachable == UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                if (!_resourceDownloadMgr.AllowDownloadFromWWAN)
                {
                    _updateResult = GameUpdateResult.NetworkOnlyReachableViaWWAN;
                    UpdateState = GameUpdateState.Finished;
                    return false;
                }
            }
            return true;
        }

        private bool InstallApp()
        {
            _stringBuilder.Length = 0;
            // Installs the package under its final name in the external app directory, returning
            // false if the file is not there.
            string localPath = _stringBuilder.Append(FileUtil.PersistentDataPath).Append(_gameUpdateConfig.ExternalAppDirectory)
                .Append(_appFileName).ToString();
            if (!FileUtil.IsExistFile(localPath))
            {
                return false;
            }

            return InstallAPK.InstallApk(localPath);
        }

		private bool InstallApp(string path)
		{
			// Creates the parent folder first, then checks for the file and installs it.
			string folder = System.IO.Path.GetDirectoryName(path);
			if (!System.IO.Directory.Exists(folder))
			{
				System.IO.Directory.CreateDirectory(folder);
			}

			Debug.Log("开始安装apk");
			if (!FileUtil.IsExistFile(path))
			{
				return false;
			}
			return InstallAPK.InstallApk(path);
		}

        #endregion
        #region
        public void ResetartGame()
        {
            // Only raises the restart event; restarting is left to subscribers.
            if (OnRestartGameEvemt != null)
            {
                OnRestartGameEvemt();
            }
        }

		public void OnCfgLDNotFund()
        {
            if (OnCfgLDNotFundEvent != null)
            {
                OnCfgLDNotFundEvent();
            }
        }

        #endregion
        public string ResourceVersion
        {
            get
            {
                // "F" is returned until a server version has been parsed.
                if (_serverGameVersion == null)
                    return "F";

                return _serverGameVersion.ResourceVersion.ToString();
            }
        }
    }

}

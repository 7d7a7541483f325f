/*
 * Abstract holder of the update settings: a subclass's InitConfig fills the protected fields, and
 * the updater reads them through read-only properties. It also rotates through the resource update
 * URLs and caches the device identifier the first time it is read.
 */
using UnityEngine;
namespace GameUpdate
{
	public abstract class GameUpdateConfig
	{
        public const bool DEBUG = false;
		public const string GAME_RES_VERSION = "GameResVersion";
        public const string GIF_SUFFIX = ".gif";
        public const string TEXT_SUFFIX = ".txt";
        public const string CACHE_SUFFIX = ".tmp";
		public const string GAME_APK_CONFIG="GameApkConfig.txt";
        /// <summary>
        /// LOG is static, so changing it affects every config instance.
        /// </summary>
        public static bool LOG=false;

		/// <summary>
		/// These two arrays stay null until InitConfig assigns them.
		/// </summary>
		protected string[] subpackagesDirectorys;
		protected string[] resourceUpdateUrls;
        protected bool isAllowViaWWW = false;
		/// <summary>
		/// Index of the next URL that GetNextResourceURL hands out. It persists between calls, so
		/// successive calls walk through the list.
		/// </summary>
		private int _curResourceUrlId = 0;
		public abstract void InitConfig();
		protected int assetsThresholdSize = 300;

        /// <summary>
        /// 资源列表路径
        /// </summary>
		protected string assetsResListFile = "assetconfigs";

        /// <summary>
        /// 资源的相对路径
        /// </summary>
		protected string assetsDirectory = "/AssetBundles/";

        /// <summary>
        /// 资源存放在沙盒的目录路径(相对路径)
        /// </summary>
		protected string externalDirectory = "/AssetBundles/";

		/// <summary>
		/// 游戏新app包的相对路径
		/// </summary>
		protected string externalAppDirectory = "/apk_new_001/";

		protected string appInstallConfig = "appInstallConfig";

		/// <summary>
		/// -1 marks an unset version. GameUpdateManager.StartGameUpdate ends with InitFailed when
		/// it still sees -1, so InitConfig must assign a real value.
		/// </summary>
		protected int localAppVersion = -1;
		protected string gameAlias = string.Empty;
		protected string country = string.Empty; 
		protected string channel = string.Empty;
		protected string gameVersionUrl = string.Empty;

		protected string deviceId = string.Empty;


        protected GameUpdateConfig()
        {
        }

        public int AssetsThresholdSize
        {
            get
            {
                return assetsThresholdSize;
            }
        }

        public string AssetsDirectory
        {
            get
            {
                return assetsDirectory;
            }
        }

        public string ExternalDirectory
        {
            get
            {
                return externalDirectory;
            }
        }

        public string AssetsResListFile
        {
            get
            {
                return assetsResListFile;
            }
        }
        public string[] SubpackagesDirectorys
        {
            get
            {
                return subpackagesDirectorys;
            }
        }

        public string[] ResourceUpdateUrls
        {
            get
            {
                return resourceUpdateUrls;
            }
        }

        public bool IsAllowViaWWW
        {
            get
            {
                return isAllowViaWWW;
            }
        }

        /// <summary>
        /// Round robin: the index wraps to 0 once it reaches the array length. With two URLs,
        /// successive calls return entries 0, 1, 0, 1 and so on.
        /// </summary>
        public string GetNextResourceURL()
        {
            if (_curResourceUrlId >= resourceUpdateUrls.Length)
            {
                _curResourceUrlId = 0;
            }
            string resourceUrl = resourceUpdateUrls[_curResourceUrlId];
            _curResourceUrlId += 1;
            return resourceUrl;
        }

        public void SetIsAllowViaWWW(bool allowViaWWW)
        {
            isAllowViaWWW = allowViaWWW;
        }

		public int LocalAppVersion
		{
			get
			{
				return localAppVersion;
			}
		}

		public string GameAlias
		{
			get
			{
				return gameAlias;
			}
		}

		public string Channel
		{
			get
			{
				return channel;
			}
		}

		public string Country
		{
			get
			{
				return country;
			}
		}

		public string GameVersionUrl
		{
			get
			{
				return gameVersionUrl;
			}
		}

		public string ExternalAppDirectory
		{
			get
			{
				return externalAppDirectory;
			}
		}

		public string AppInstallConfig
		{
			get
			{
				return appInstallConfig;
			}
		}

		public string DeviceId 
		{
			get 
			{
				// The identifier is read from SystemInfo only while the cached value is empty;
				// later reads reuse the cached value.
				if (string.IsNullOrEmpty (deviceId)) 
				{
					deviceId = SystemInfo.deviceUniqueIdentifier;		
				}
				return deviceId;	
			}
		}
    }
}

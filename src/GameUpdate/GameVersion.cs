/*
 * Holds the server's version record: the app and resource versions, the app package URL, and the
 * test and release-assets flags. It also builds the resource list file name from the resource
 * version.
 */
using System.Text;
using Newtonsoft.Json;

namespace GameUpdate
{
	/**
	 * 服务器游戏版本信息:
	* {"appVersion":1,"appUrl":"file://appurl/xx.apk","resourceVersion":3,"isTest":0}
	*/
	public class GameVersion
	{
		private int _appVersion=1;
		private int _resourceVersion;
		private string _appUrl=string.Empty;
		private int _isTest;
        private int _isReleaseAssets;

		/// <summary>
		/// Newtonsoft.Json fills this constructor by matching parameter names to JSON keys, so a
		/// missing key arrives as 0 or null.
		/// </summary>
		[JsonConstructor]
		public GameVersion(int appVersion, int resourceVersion, string appUrl, int isTest, int isReleaseAssets
		                   ){
			this._appVersion = appVersion;
			this._resourceVersion = resourceVersion;
			this._appUrl = appUrl;
			this._isTest = isTest;
            this._isReleaseAssets = isReleaseAssets;
		}

		public int AppVersion
		{
			get
			{
				return _appVersion;
			}
		}

		public int ResourceVersion
		{
			get 
			{
				return _resourceVersion;
			}
		}

		public string AppUrl
		{
			get 
			{
				// A null URL is reported as empty, so callers never get null.
				if (string.IsNullOrEmpty(_appUrl)) 
				{
					return string.Empty;		
				}
				return _appUrl;
			}
		}

		public int IsTest
		{
			get
			{
				return _isTest;
			}
		}

        public int IsReleaseAssets
        {
            get
            {
                return _isReleaseAssets;
            }
        }

		public string GetResourceListFileName()
		{
			var sb = new StringBuilder();
            // Example: resource version 3 gives "GameResVersion3.gif".
            return sb.Append(GameUpdateConfig.GAME_RES_VERSION).Append(_resourceVersion).Append(GameUpdateConfig.GIF_SUFFIX).ToString();
		}
	}
}

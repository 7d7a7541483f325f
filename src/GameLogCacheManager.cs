//GameLogCacheManager.cs
//cache需要cache的打点log,一般是取过一次的东西（只取一次的东西不值得打点）

using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A singleton that loads the login log cache in Awake and writes it back on the pause and quit
/// callbacks.
/// </summary>
public class GameLogCacheManager : Singleton<GameLogCacheManager>
{
    public class LoginSpecLogCache
    {
        /// <summary>
        /// Each LogType value is an index into _loginLogCacheList. EndTag equals 3, the number of
        /// default entries built.
        /// </summary>
        public  enum LogType
        {
            MaxLevelPlayer = 0,
            LastLoginPlayer = 1,
            LastSelectedServer = 2,

            EndTag
        }

        public string playerName;
        public int level;
        public int serverId;

        public LoginSpecLogCache()
        {
            playerName = string.Empty;
            level = 0;
            serverId = 0;
        }
    }

    private List<LoginSpecLogCache> _loginLogCacheList;

    public GameLogCacheManager()
    {

    }

    protected override void Awake()
    {
        // The cache is loaded before base.Awake runs.
        this.LoadLoginSpecLogCache();
        base.Awake();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is ignored, so the cache is saved on both pausing and resuming.
        this.SaveLoginSpecLogCache();
    }

    private void OnApplicationQuit()
    {
        this.SaveLoginSpecLogCache();
    }


    public void LoadLoginSpecLogCache()
    {
        const string cacheName = "Cache/LoginLogCache";
        string fileStr = ResourceManager.LoadTextFile(cacheName, ".txt");
        // A missing or empty file yields three blank entries, one per LogType, ordered by index.
        if (!string.IsNullOrEmpty(fileStr))
        {
            // A list read from JSON is used as is. The Update methods index it by LogType, so it
            // must hold entries in that order.
            _loginLogCacheList = JsonMapper.ToObject<List<LoginSpecLogCache>>(fileStr);
        }
        else
        {
            _loginLogCacheList = new List<LoginSpecLogCache>();
            for (int i = 0; i < (int)LoginSpecLogCache.LogType.EndTag; ++i)
            {
                _loginLogCacheList.Add(new LoginSpecLogCache());
            }
        }
    }

    public void SaveLoginSpecLogCache()
    {
        const string cacheName = "Cache/LoginLogCache";
        string fileStr = JsonMapper.ToJson(_loginLogCacheList);
        ResourceManager.SaveTextFile(cacheName, fileStr, ".txt");
    }


    public void UpdateMaxLevelPlayer(string playerName, int playerLevel, int serverId)
    {
        LoginSpecLogCache logCache = _loginLogCacheList[(int)LoginSpecLogCache.LogType.MaxLevelPlayer];
        // Only a strictly higher level replaces the entry. With 30 stored, a new 30 leaves it
        // unchanged, while 31 replaces name, level and server.
        if (logCache.level < playerLevel)
        {
            logCache.level = playerLevel;
            logCache.playerName = playerName;
            logCache.serverId = serverId;
        }
    }

    public void UpdateLastLoginPlayer(string playerName, int playerLevel, int serverId)
    {
        LoginSpecLogCache logCache = _loginLogCacheList[(int)LoginSpecLogCache.LogType.LastLoginPlayer];
        logCache.playerName = playerName;
        logCache.level = playerLevel;
        logCache.serverId = serverId;
    }

    public void UpdateSelectedServer(int serverId)
    {
        LoginSpecLogCache logCache = _loginLogCacheList[(int)LoginSpecLogCache.LogType.LastSelectedServer];
        // Only the server id changes. The name and level in this slot stay as they were.
        logCache.serverId = serverId;
    }

    public int GetPlayerMaxLevel()
    {
        return _loginLogCacheList[(int)LoginSpecLogCache.LogType.MaxLevelPlayer].level;
    }


}

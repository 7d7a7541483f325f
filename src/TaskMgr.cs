/*
 * Tracks which guide tasks the main player has finished. It keeps a local per-player JSON cache
 * beside the server's list, so a completion survives until the server confirms it. Init loads the
 * cache. When a server guide info message arrives, the manager adopts the server's completed ids,
 * resends cached ids the server lacks, drops those it already has, and raises
 * TaskInfoReceivedEvent. SetTaskFinished records a new id in both lists, saves the cache and sends
 * the id to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TaskMgr : GameSystem
{
    /// <summary>
    /// One record per player id, read from and written to the cache file; each record holds ids
    /// sent to the server that a guide info message has not yet confirmed.
    /// </summary>
    private List<PlayerTaskFinishInfo> _taskFinishInfoList;
    /// <summary>
    /// Completed ids for the main player, replaced by each server guide info message and extended
    /// by SetTaskFinished and by resent cached ids.
    /// </summary>
    private List<int> _taskFinishList;

    private bool _isSkipGuide;

    public event Callback<List<int>> TaskInfoReceivedEvent;

    public bool IsSkipGuide
    {
        get { return _isSkipGuide; }
    }

    public TaskMgr()
    {
        Protocol proto = Singleton<UnityNetWork>.Instance.Protocol; 
        proto.OnResFreshGuideInfoMessage += new MessageEvent.MessageDelegate(ResFreshGuideInfo);

        // listen the level scene event.
        Singleton<LevelManager>.Instance.LevelSceneEvent += new Callback<LevelSceneEventType>(OnLevelSceneOption);
    }

    /// <summary>
    /// Delegate removal compares target and method, so the new delegate instances built here detach
    /// the handlers the constructor added; each singleton is null-checked first.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            network.Protocol.OnResFreshGuideInfoMessage -= new MessageEvent.MessageDelegate(ResFreshGuideInfo);
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelSceneEvent -= new Callback<LevelSceneEventType>(OnLevelSceneOption);
        }
    }

    private void OnLevelSceneOption(LevelSceneEventType type)
    {
        if (type == LevelSceneEventType.SkipGuide)
        {
            _isSkipGuide = true;
        }
    }

    /// <summary>
    /// Only an initial login clears the skip flag; other logins keep its value.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _isSkipGuide = false;
    }

    public override void Init()
    {
        LoadCache();
    }

    // load task info from file.
    private void LoadCache()
    {
        float time = Time.realtimeSinceStartup;

        string json = ResourceManager.LoadTextFile("Cache/TaskFinishInfo", ".txt");
        // A missing or empty cache starts an empty record list, so later lookups and saves still
        // work.
        if (string.IsNullOrEmpty(json))
        {
            _taskFinishInfoList = new List<PlayerTaskFinishInfo>();
            return;
        }

        _taskFinishInfoList = JsonMapper.ToObject<List<PlayerTaskFinishInfo>>(json);

        if (Global.LOG)
        {
            Debug.Log("Finish load task complete info, elapsed: " + (Time.realtimeSinceStartup - time));
        }
    }

    /// <summary>
    /// Linear search by player id; an unknown id gets a new empty record appended, which reaches
    /// disk only on the next SaveCache.
    /// </summary>
    private PlayerTaskFinishInfo GetPlayerTaskFinishInfo(long playerId)
    {
        PlayerTaskFinishInfo info = null;
        int num = _taskFinishInfoList.Count;
        for (int i = 0; i < num; ++i)
        {
            info = _taskFinishInfoList[i];
            if (info.player == playerId)
            {
                return info;
            }
        }

        info = new PlayerTaskFinishInfo() { player = playerId };
        _taskFinishInfoList.Add(info);
        return info;
    }

    // save task info into file.
    private void SaveCache()
    {
        if (_taskFinishInfoList == null)
        {
            return;
        }
        float time = Time.realtimeSinceStartup;

        var json = JsonMapper.ToJson(_taskFinishInfoList);
        ResourceManager.SaveTextFile("Cache/TaskFinishInfo", json, ".txt");

        if (Global.LOG)
        {
            Debug.Log("Finish save task complete info, elapsed: " + (Time.realtimeSinceStartup - time));
        }
    }

    public void SetTaskFinished(int taskId)
    {
        if (_taskFinishList.Contains(taskId))
        {
            return;
        }
       
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;      
        List<int> finishList = GetPlayerTaskFinishInfo(playerId).finishedTaskList;
        finishList.Add(taskId);

        // The id is written to disk before it is sent, so if the request never reaches the server,
        // the next guide info message resends it.
        SaveCache();

        _taskFinishList.Add(taskId);
     
        // synchronize to server.
        ReqSaveGuideInfo(taskId);
    }

    public class PlayerTaskFinishInfo
    {
        public long player;

        public List<int> finishedTaskList = new List<int>();
    }

    private void ResFreshGuideInfo(Message msg)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // On a reconnect login the current list and cache are left unchanged, and no event is
        // raised.
        if (gameMgr.IsReconnectLogin)
        {
            return;
        }
       
        ResFreshGuideInfoMessage taskInfoMsg = msg as ResFreshGuideInfoMessage;
        _taskFinishList = taskInfoMsg.GetCompletedIds();

        long playerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;
        List<int> finishList = GetPlayerTaskFinishInfo(playerId).finishedTaskList;
        if (finishList.Count != 0)
        {
            if (Global.LOG)
            {
                Debug.Log(string.Format("Synchronize task finish list {0}.", finishList.Count));
            }
            // Confirmed ids are removed without advancing i; unconfirmed ones stay cached, are
            // added and resent. For example, cache [3,5,7] and server [5]: 3 is resent, 5 is
            // removed, 7 is resent, leaving cache [3,7] and list [5,3,7].
            int i = 0;
            while (i < finishList.Count)
            {
                int taskId = finishList[i];
                if (_taskFinishList.Contains(taskId))
                {
                    finishList.RemoveAt(i);
                }
                else
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning(string.Format("Resynchronize task: {0}.", taskId));
                    }
                    _taskFinishList.Add(taskId);
                    ReqSaveGuideInfo(taskId);
                    ++i;
                }
            } 
            SaveCache();
        }

        // Listeners receive the list object itself, so changing it changes this manager's list.
        if (TaskInfoReceivedEvent != null)
        {
            TaskInfoReceivedEvent(_taskFinishList);
        }       
    }

    private void ReqSaveGuideInfo(int taskId)
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            ReqSaveFreshGuideMessage msg = new ReqSaveFreshGuideMessage();
            msg.CompletedId = taskId;
            network.SendMessage(msg, false);
        }    
    }

    /// <summary>
    /// True when any role in the last account's server list has reached the skip-guide level from
    /// global setting 1.
    /// </summary>
    public bool IsAlreadyGuided()
    {
        int guideLevel = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).SkipGuideLevel;
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        List<ServerPlayerShortInfo> infos = loginMgr.LastAccountInfo.lastServerList;
        for (int i = 0; i < infos.Count; ++i)
        {
            ServerPlayerShortInfo info = infos[i]; 
            if (info.roleLevel >= guideLevel)
            {
                return true;
            }
        }
        return false;
    }
}

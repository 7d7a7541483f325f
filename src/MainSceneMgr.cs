/*
 * Keeps a cached list of other players built from the server's player-sync replies and throttles
 * how often that list is requested. The constructor subscribes ResPlayerSync to the protocol's
 * reply, and Destroy removes it. Callers poll GetOtherPlayerInfos, which returns true while the
 * cache is fresh and non-empty. Otherwise it sends a request and returns false; the reply then
 * rebuilds the list and raises OtherPlayerInfoChangedEvent. OnStart empties the cache on an
 * initial start that is not a reconnect.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class MainSceneMgr : GameSystem
{
    public event Callback OtherPlayerInfoChangedEvent;

    private float _lastSyncPlayerTime;    // 上次上同步他人状态的时间点
    private List<SyncPlayer> _otherPlayerList = new List<SyncPlayer>();    // 他人列表

    public List<SyncPlayer> OtherPlayerList { get { return _otherPlayerList; } }

    public MainSceneMgr()
    {
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResPlayerSyncMessage += ResPlayerSync;
    }

    public override void Destroy()
    {
        if (Singleton<UnityNetWork>.Instance != null)
        {
            Singleton<UnityNetWork>.Instance.Protocol.OnResPlayerSyncMessage -= ResPlayerSync;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit) return;
    }

    public override void OnStart(bool isInit)
    {
        // A reconnect login keeps the existing list and sync time, so players stay visible without
        // waiting for a new reply.
        if (!isInit || Singleton<GameManager>.Instance.IsReconnectLogin) return;
        _otherPlayerList.Clear();
        _lastSyncPlayerTime = 0.0f;
    }

    // 获取其他玩家的同步信息
    public PlayerSyncInfo GetOtherPlayerInfoById(long id)
    {
        for (int i = 0; i < _otherPlayerList.Count; ++i)
        {
            SyncPlayer p = _otherPlayerList[i];
            if (p.player.PlayerId == id) { return p.player; }
        }
        if (Global.DEBUG) { Debug.LogWarning(string.Format("can't find PlayerSyncInfo:{0}", id)); }
        return null;
    }

    // 获取范围内的玩家
    public bool GetOtherPlayerInfos()
    {
        int refreshInterval = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1).RefreshPlayerInterval;
        float now = Time.unscaledTime;
        // Example: interval 10, last request at 100, now 105 and the list is non-empty, so it
        // returns true with no request. At 111, or with an empty list, a request goes out. The
        // clock starts when the request is sent, not when the reply arrives.
        if (now - _lastSyncPlayerTime < refreshInterval && _otherPlayerList.Count > 0) { return true; }
        ReqPlayerSync();
        return false;
    }

    private void ReqPlayerSync()
    {
        _lastSyncPlayerTime = Time.unscaledTime;
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqPlayerSyncMessage());
    }

    private static int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right)
    {
        // Orders characters by Fighting, highest first; equal values return 1, never 0.
        return left.Fighting > right.Fighting ? -1 : 1;
    }

    /// <summary>
    /// The list is replaced by the reply's players, each shown with one of its characters (sorted by
    /// fighting power, one picked at random; each player has at least one).
    /// </summary>
    private void ResPlayerSync(Message msg)
    {
        ResPlayerSyncMessage message = msg as ResPlayerSyncMessage;
        // Clearing first means players absent from the newest reply are dropped, not kept from
        // earlier replies.
        _otherPlayerList.Clear();
        List<PlayerSyncInfo> syncList = message.GetPlayerSyncInfo();
        for (int i = 0; i < syncList.Count; ++i)
        {
            PlayerSyncInfo player = syncList[i];
            List<CharacterSyncInfo> characters = player.GetCharacterSyncInfo();
            characters.Sort(SortCharacter);

            SyncPlayer sync = new SyncPlayer();
            sync.player = player;
            // The int overload of Random.Range excludes its upper bound, so the index falls in
            // 0..Count-1.
            sync.character = characters[Random.Range(0, characters.Count)];
            _otherPlayerList.Add(sync);
        }

        if (OtherPlayerInfoChangedEvent != null)
        {
            OtherPlayerInfoChangedEvent();
        }
    }
}

/*
 * Keeps the client-side friend system state: friends, blacklist, friend applications, suggested
 * players and recent contacts, plus gift flags and button cooldowns. Public methods check a
 * request against these cached lists and the friend config, then send a network message. The lists
 * change only when the matching server response handler runs. Those handlers then raise the events
 * that the UI listens to. Recent contacts have no server copy: they are restored per account from
 * a local JSON cache after the server list arrives, and written back in Save. Init must run before
 * anything reads a list, because the lookups index the lists without null checks.
 */
using System;
using System.Collections.Generic;

public class FriendShipMgr : GameSystem
{
    /// <summary>
    /// Cooldown length handed to each LockBtnCD. The 5 only applies until Init replaces it with
    /// ButtonTimeInterval from friend config entry 1, so every cooldown SetBtnCD creates or resets
    /// after Init uses the configured value.
    /// </summary>
    private int LOCK_BTN_TIME = 5;
    /// <summary>
    /// Handle to the repeating tick registered in Init. Destroy cancels it and nulls it, so a
    /// second Destroy skips the cancel.
    /// </summary>
    private TimerEvent _timerEvent;
    /// <summary>
    /// One live list per relationship type. Init creates all five entries. Type-based lookups, size
    /// checks and the gift methods iterate the list without a null check, so they depend on Init.
    /// OnResRelationshipPlayerListMessage swaps in new list objects, so a list reference taken
    /// before a refresh goes stale.
    /// </summary>
    private Dictionary<RelationshipType, List<RelationshipPlayer>> _relationshipPlayersDic = new Dictionary<RelationshipType, List<RelationshipPlayer>>();
    /// <summary>
    /// This list and _lockBtnCDDic hold the same LockBtnCD objects. The dictionary gives one
    /// cooldown per button type, and the list is what RefreshCDTick walks. SetBtnCD adds to both,
    /// and OnLogin clears both. Entries are removed only there, so each cooldown stays in the tick
    /// loop until the next initial login.
    /// </summary>
    private List<LockBtnCD> _lockBtnCDList = new List<LockBtnCD>();
    private Dictionary<LockBtnType, LockBtnCD> _lockBtnCDDic = new Dictionary<LockBtnType, LockBtnCD>();
    /// <summary>
    /// Gifts received today. Each single receive adds one, and receive-all adds its success count.
    /// The server list message overwrites it. The daily gift refresh and the initial login set it
    /// to 0.
    /// </summary>
    private int _dailyReceivedCount = 0;
    /// <summary>
    /// Latch for the level unlock. While it is true, CheckSystemOpen returns at once, so
    /// SystemUnLockMgr is told at most once between resets in OnStart.
    /// </summary>
    private bool _isSystemOpen = false;
    /// <summary>
    /// Recent-contact lists keyed by main player id, so each account on the device keeps its own
    /// list. LoadLocalCache fills it from the cache file, CacheRecentList and Save update and write
    /// it, and GetCachedRecentList reads it back after the server list arrives.
    /// </summary>
    private Dictionary<long, List<RelationshipPlayer>> _cachedRecentListDict = new Dictionary<long, List<RelationshipPlayer>>();

    /// <summary>
    /// Raised by the response handlers after the local lists change. Every raise is null-checked,
    /// so having no subscriber is allowed. The RelationshipType argument names the list a view
    /// should redraw.
    /// </summary>
    public event Callback<RelationshipType> OnRefreshRelationshipEvent;
    public event Callback OnResApplyAddRelationshipPlayerResultEvent;
    public event Callback<RelationshipType, long> OnResRelationshipPlayerInfoChange;
    public event Callback OnSearchFriendResultEvent;
    public event Callback<LockBtnType> OnLockBtnCDEvent;
    public event Callback OnDailyReveivedCountChangeEvent;
    public event Callback OnFriendshipChange;
    /// <summary>
    /// Carries the non-zero State or Result code of a failed server response.
    /// </summary>
    public event Callback<int> OnErrorMsgEvent;
    public event Callback OnLunchChatEvent;
    public event Callback OnNewRecentMsgEvnet;
    public event Callback OnDeleteFriend;
    public event Callback OnLetInBlackList;
    public event Callback OnSelectWhisperPlayerChatEvent;
    public event Callback<List<ItemInfo>> OnGetRewardEvent;
    public event Callback<RelationshipType, AddRelationshipResult> OnAddRelationshipEvent;
    public event Callback<RelationshipType, RemoveRelationshipResult> OnRemoveRelationshipEvent;

    /// <summary>
    /// Unread-message flag per player id for the recent-contact view. A missing key reads as false.
    /// </summary>
    private Dictionary<long, bool> _recentListMsgState = new Dictionary<long, bool>();

    public int DailyReceivedCount
    {
        get { return _dailyReceivedCount; }
    }

    /// <summary>
    /// The five empty lists created here must exist before any getter or response handler runs. The
    /// configured cooldown must be read before the first SetBtnCD. The cache is loaded last, and
    /// GetCachedRecentList consumes it when the server list arrives.
    /// </summary>
    public override void Init()
    {
        SubscribeEvent();
        // Registers RefreshCDTick with the timer manager on unscaled time. The handle is kept so
        // Destroy can cancel it.
        _timerEvent = TimerEventMgr.Instance.Add(1, RefreshCDTick, 0, 1f, TimeType.Unscaled);
        this.LOCK_BTN_TIME = ConfigManager.Instance.FriendSetting.GetConfigById(1).ButtonTimeInterval;
        _relationshipPlayersDic[RelationshipType.ApplyFriend] = new List<RelationshipPlayer>();
        _relationshipPlayersDic[RelationshipType.BlackList] = new List<RelationshipPlayer>();
        _relationshipPlayersDic[RelationshipType.FriendsList] = new List<RelationshipPlayer>();
        _relationshipPlayersDic[RelationshipType.RecentContact] = new List<RelationshipPlayer>();
        _relationshipPlayersDic[RelationshipType.SearchList] = new List<RelationshipPlayer>();

        LoadLocalCache();
    }

    /// <summary>
    /// On each tick every button cooldown advances through UpdateCD, and OnLockBtnCDEvent fires
    /// once per cooldown with its button type. For example, with SearchListChange and OneKeyApply
    /// both registered, one tick raises the event twice. The loop bound is read once, before the
    /// loop.
    /// </summary>
    private void RefreshCDTick()
    {
        if (_lockBtnCDList.Count > 0)
        {
            for (int i = 0, pnt = _lockBtnCDList.Count; i < pnt; i++)
            {
                LockBtnCD cd = _lockBtnCDList[i];
                cd.UpdateCD();
                if (OnLockBtnCDEvent != null)
                {
                    OnLockBtnCDEvent(cd.BtnType);
                }
            }
        }
    }

    /// <summary>
    /// Only the initial start re-evaluates the unlock. The latch is cleared so CheckSystemOpen
    /// compares the level again. Later unlocks arrive through OnPlayerAttributeChanged when the
    /// level changes.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _isSystemOpen = false;
        CheckSystemOpen();
    }

    /// <summary>
    /// Compares the main player level with NeedPlayerLevel from config entry 1. Example: at level
    /// 17 with NeedPlayerLevel 18 the system stays locked. When the level event reports 18, the
    /// &gt;= test passes, the latch is set and SystemUnLockMgr marks Friendship unlocked.
    /// </summary>
    void CheckSystemOpen()
    {
        if (_isSystemOpen)
        {
            return;
        }
        GameManager gm = GameManager.Instance;
        int level = gm.MainPlayer.PlayerInfo.PlayerLevel;
        int needLevel = ConfigManager.Instance.FriendSetting.FindConfigById(1).NeedPlayerLevel;
        if (level >= needLevel)
        {
            _isSystemOpen = true;
            GameManager.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Friendship, true, 0);
        }
    }

    /// <summary>
    /// On the initial login, resets the session state: the daily count, both flags that mark a
    /// self-started request, and all button cooldowns. The relationship lists are left alone here;
    /// they are replaced when ResRelationshipPlayerListMessage arrives.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        _dailyReceivedCount = 0;
        initiativeRefreshNewfriends = false;
        reqReply = false;
        this._lockBtnCDList.Clear();
        this._lockBtnCDDic.Clear();
    }

    /// <summary>
    /// Removes the network and player subscriptions first, then stops the cooldown tick.
    /// </summary>
    public override void Destroy()
    {
        UnsubscribeEvent();
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Returns the stored list object itself, so a caller that edits it edits this manager's state.
    /// Returns null only for a type without an entry. Init adds entries for ApplyFriend, BlackList,
    /// FriendsList, RecentContact and SearchList.
    /// </summary>
    public List<RelationshipPlayer> GetRelationshipPlayerList(RelationshipType type)
    {
        List<RelationshipPlayer> playerList = null;
        if (_relationshipPlayersDic.TryGetValue(type, out playerList))
        {
            return playerList;
        }
        return null;
    }

    /// <summary>
    /// Linear search by id in the list for the type, returning the first match or null.
    /// </summary>
    public RelationshipPlayer GetRelationshipPlayer(RelationshipType type, long playerId)
    {
        List<RelationshipPlayer> playerList = GetRelationshipPlayerList(type);
        for (int i = 0; i < playerList.Count; i++)
        {
            RelationshipPlayer player = playerList[i];
            if (player.PlayerId == playerId)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Both static overloads search a list the caller already holds. They are used by the add,
    /// remove and membership checks.
    /// </summary>
    static RelationshipPlayer GetRelationshipPlayer(List<RelationshipPlayer> playerList, long playerId)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].PlayerId == playerId)
            {
                return playerList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// String == in C# is ordinal, so the name must match exactly, including case.
    /// </summary>
    static RelationshipPlayer GetRelationshipPlayer(List<RelationshipPlayer> playerList, string playerName)
    {
        for (int i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].PlayerName == playerName)
            {
                return playerList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same exact, case-sensitive name match as the static overload, over the list for the given
    /// type.
    /// </summary>
    public RelationshipPlayer GetRelationshipPlayer(RelationshipType type, string playerName)
    {
        List<RelationshipPlayer> playerList = GetRelationshipPlayerList(type);
        for (int i = 0; i < playerList.Count; i++)
        {
            RelationshipPlayer player = playerList[i];
            if (player.PlayerName == playerName)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Local insert that applies a rule per type. Most types simply append, so this method does not
    /// reject a duplicate id. RecentContact is kept newest-first with one entry per id. Example:
    /// recent [A,B,C] plus B gives [B,A,C]. A FriendsList insert also re-sorts the friends and
    /// drops that player from SearchList.
    /// </summary>
    void AddRelationshipPlayerImpl(RelationshipType type, RelationshipPlayer player)
    {
        List<RelationshipPlayer> playerList = this.GetRelationshipPlayerList(type);
        if (playerList == null)
        {
            return;
        }
        if (type != RelationshipType.RecentContact)
        {
            playerList.Add(player);
        }
        else
        {
            // Walks backwards so RemoveAt cannot shift an unvisited item. It stops at the first
            // hit, since this branch keeps at most one entry per id.
            for (int i = playerList.Count - 1; i >= 0; i--)
            {
                RelationshipPlayer p = playerList[i];
                if (p.PlayerId == player.PlayerId)
                {
                    playerList.RemoveAt(i);
                    break;
                }
            }

            // The passed object goes in at index 0 rather than the removed one, so the newest data
            // replaces the old entry.
            playerList.Insert(0, player);
        }

        // Dropping the id from SearchList means a player who just became a friend is no longer
        // listed as a suggestion.
        if (type == RelationshipType.FriendsList)
        {
            playerList.Sort(SortFriendPlayer);
            this.RemoveRelationshipPlayerImpl(RelationshipType.SearchList, player.PlayerId);
        }
    }

    /// <summary>
    /// Entries with OfflineTime -1 sort ahead of entries with any other value. Among two -1
    /// entries, the higher Level comes first, and at equal Level the smaller MeetTime comes first.
    /// Example: levels 30 and 25 order as 30 then 25. At level 30 for both, MeetTime 100 comes
    /// before 200.
    /// </summary>
    static int SortFriendPlayer(RelationshipPlayer a, RelationshipPlayer b)
    {
        if (a.OfflineTime == -1 && b.OfflineTime == -1)
        {
            if (a.Level == b.Level)
            {
                return a.MeetTime.CompareTo(b.MeetTime);
            }
            return b.Level.CompareTo(a.Level);
        }
        else if (a.OfflineTime == -1 && b.OfflineTime != -1)
        {
            // Here a has -1 and b does not, so a goes first.
            return -1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Orders by MeetTime ascending.
    /// </summary>
    static int SortRelationPlayer(RelationshipPlayer a, RelationshipPlayer b)
    {
        return a.MeetTime.CompareTo(b.MeetTime);
    }

    /// <summary>
    /// Removes each id in turn. Ids not in the list are ignored.
    /// </summary>
    void RemoveRelationshipPlayersImpl(RelationshipType type, List<long> playerIds)
    {
        for (int i = 0; i < playerIds.Count; i++)
        {
            this.RemoveRelationshipPlayerImpl(type, playerIds[i]);
        }
    }

    /// <summary>
    /// The backwards walk removes every entry with this id, not just the first. An id that is
    /// absent leaves the list unchanged.
    /// </summary>
    void RemoveRelationshipPlayerImpl(RelationshipType type, long playerId)
    {
        List<RelationshipPlayer> playerList = this.GetRelationshipPlayerList(type);
        for (int i = playerList.Count - 1; i >= 0; i--)
        {
            RelationshipPlayer p = playerList[i];
            if (p.PlayerId == playerId)
            {
                playerList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Head of the recent list, which AddRelationshipPlayerImpl keeps as the most recently added
    /// contact. Returns null when the list is empty.
    /// </summary>
    public RelationshipPlayer GetFirstRecentPlayer()
    {
        List<RelationshipPlayer> recentPlayerList = GetRelationshipPlayerList(RelationshipType.RecentContact);
        if (recentPlayerList.Count > 0)
        {
            return recentPlayerList[0];
        }
        return null;
    }

    /// <summary>
    /// Returns null when no cooldown has been started for this button since the last initial login.
    /// </summary>
    public LockBtnCD GetLockBtnCDByType(LockBtnType type)
    {
        LockBtnCD cd = null;
        this._lockBtnCDDic.TryGetValue(type, out cd);
        return cd;
    }

    /// <summary>
    /// Inserts or overwrites the flag, then always raises OnNewRecentMsgEvnet, even when the value
    /// did not change, so listeners can recompute IsShowRecentMsgHit.
    /// </summary>
    public void SetRecentListMsgState(long playerId, bool isNew)
    {
        if (_recentListMsgState.ContainsKey(playerId))
        {
            _recentListMsgState[playerId] = isNew;
        }
        else
        {
            _recentListMsgState.Add(playerId, isNew);
        }
        if (OnNewRecentMsgEvnet != null)
        {
            OnNewRecentMsgEvnet();
        }
    }

    public bool GetRecentListMsgState(long playerId)
    {
        if (_recentListMsgState.ContainsKey(playerId))
        {
            return _recentListMsgState[playerId];
        }
        return false;
    }

    /// <summary>
    /// Drops the player's unread flag if present and notifies listeners either way.
    /// </summary>
    void RemoveRencentList(long playerId)
    {
        if (_recentListMsgState.ContainsKey(playerId))
        {
            _recentListMsgState.Remove(playerId);
        }
        if (OnNewRecentMsgEvnet != null)
        {
            OnNewRecentMsgEvnet();
        }
    }

    /// <summary>
    /// True as soon as one friend has GiftReceive 1, the state in which ReceiveGiftFromFriend sends
    /// a receive request. An empty friend list yields false.
    /// </summary>
    public bool IsShowFriendListHit
    {
        get
        {
            bool gotMaxGiftCount = _dailyReceivedCount >= ConfigManager.Instance.FriendSetting.FindConfigById(1).GiftsMaximumNumber;
            List<RelationshipPlayer> players = GetRelationshipPlayerList(RelationshipType.FriendsList);
            for (int i = 0, length = players.Count; i < length; i++)
            {
                RelationshipPlayer player = players[i];                
                if (player.GiftReceive == 1)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Pending applications count only while the friend list has room. Example: with
    /// FriendsMaximumNumber 50, 49 friends and 2 applications give true. At 50 friends the result
    /// is false whatever the application count.
    /// </summary>
    public bool IsShowApplyListHit
    {
        get
        {
            int count = GetRelationshipPlayerList(RelationshipType.FriendsList).Count;
            int maxCount = ConfigManager.Instance.FriendSetting.FindConfigById(1).FriendsMaximumNumber;
            return count < maxCount && GetRelationshipPlayerList(RelationshipType.ApplyFriend).Count > 0;
        }
    }

    /// <summary>
    /// True when any recent contact carries an unread flag. An empty dictionary yields false.
    /// </summary>
    public bool IsShowRecentMsgHit
    {
        get
        {
            foreach (KeyValuePair<long, bool> keyValue in _recentListMsgState)
            {
                if (keyValue.Value)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Local checks run in order: the player is not yourself, the list for the type is below its
    /// cap, and the id is not already there. Only then is the request sent. Success means the
    /// request was sent. Example: with cap 50 and 50 entries, ExceedMaxCount returns before
    /// anything is sent.
    /// </summary>
    public AddRelationshipResult AddRelationshipPlayer(RelationshipType type, long playerId)
    {
        long mainPlayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (mainPlayerId == playerId)
        {
            return AddRelationshipResult.Self;
        }
        List<RelationshipPlayer> playerList = GetRelationshipPlayerList(type);
        // BlackList uses ShieldingMaximumNumber as its cap. Every other type uses
        // FriendsMaximumNumber.
        if (playerList.Count >= GetMaxRelationshipPlayerCount(type))
        {
            return AddRelationshipResult.ExceedMaxCount;
        }
        if (GetRelationshipPlayer(playerList, playerId) != null)
        {
            return AddRelationshipResult.AlreadyExist;
        }
        ReqAddRelationshipPlayer(type, playerId);
        return AddRelationshipResult.Success;
    }

    /// <summary>
    /// Sends the removal only for an id found in the local list. The list itself shrinks when
    /// OnResRemoveRelationshipPlayerMessage reports Result 0.
    /// </summary>
    public RemoveRelationshipResult RemoveRelationshipPlayer(RelationshipType type, long playerId)
    {
        List<RelationshipPlayer> playerList = GetRelationshipPlayerList(type);
        if (GetRelationshipPlayer(playerList, playerId) == null)
        {
            return RemoveRelationshipResult.NotExist;
        }
        this.ReqRemoveRelationshipPlayerMessage(type, new List<long>() { playerId });
        return RemoveRelationshipResult.Success;
    }

    /// <summary>
    /// No local check: the ids go out as given, and Success only means the request was sent.
    /// </summary>
    public RemoveRelationshipResult RemoveRelationshipPlayers(RelationshipType type, List<long> playerIds)
    {
        this.ReqRemoveRelationshipPlayerMessage(type, playerIds);
        return RemoveRelationshipResult.Success;
    }

    /// <summary>
    /// An answer is allowed only for a pending applicant who is not already a friend. The
    /// ApplyFriend entry stays in place until OnResReplyRelationshipMessage processes the server's
    /// reply.
    /// </summary>
    public AddRelationshipResult ReplyRelationship(AnswerType answerType, long fromPlayerId)
    {
        RelationshipPlayer friend = this.GetRelationshipPlayer(RelationshipType.FriendsList, fromPlayerId);
        if (friend != null)
        {
            return AddRelationshipResult.AlreadyExist;
        }
        RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.ApplyFriend, fromPlayerId);
        if (player == null)
        {
            return AddRelationshipResult.NoApply;
        }
        this.ReqReplyRelationshipMessage(answerType, fromPlayerId);
        return AddRelationshipResult.Success;
    }

    /// <summary>
    /// Applies AddRelationshipPlayerImpl's per-type rules to each player in order. For FriendsList
    /// the list is re-sorted once per added player.
    /// </summary>
    public void AddRelationshipPlayersImpl(RelationshipType type, List<RelationshipPlayer> players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            this.AddRelationshipPlayerImpl(type, players[i]);
        }
    }

    /// <summary>
    /// Both caps are read from friend config entry 1 on every call.
    /// </summary>
    static int GetMaxRelationshipPlayerCount(RelationshipType type)
    {
        FriendSetting friendSetting = ConfigManager.Instance.FriendSetting.GetConfigById(1);
        if (type == RelationshipType.BlackList)
        {
            return friendSetting.ShieldingMaximumNumber;
        }
        return friendSetting.FriendsMaximumNumber;
    }

    /// <summary>
    /// One message answers every pending applicant. reqReply records that this client started it,
    /// so OnResReplyAllMessage starts the OneKeyApply cooldown only for this request.
    /// </summary>
    public RelationshipCheckReslut ReplyAllApply(AnswerType type)
    {
        List<RelationshipPlayer> applylist = this.GetRelationshipPlayerList(RelationshipType.ApplyFriend);
        if (applylist.Count == 0)
        {
            return RelationshipCheckReslut.NoPlayer;
        }
        this.ReqReplyAllMessage((int)type);
        reqReply = true;
        return RelationshipCheckReslut.Success;
    }

    /// <summary>
    /// Applies to every current SearchList player in one message. The request is skipped when the
    /// friend list is already at its cap or there is no one to apply to.
    /// </summary>
    public RelationshipCheckReslut ReqAddAllFriendsMessage()
    {
        int maxCount = GetMaxRelationshipPlayerCount(RelationshipType.FriendsList);
        List<RelationshipPlayer> friendsList = this.GetRelationshipPlayerList(RelationshipType.FriendsList);
        if (friendsList.Count >= maxCount)
        {
            return RelationshipCheckReslut.MaxFriendCount;
        }
        var searchList = GameManager.Instance.FriendShipMgr.GetRelationshipPlayerList(RelationshipType.SearchList);
        List<long> playerIds = new List<long>();
        for (int i = 0, imax = searchList.Count; i < imax; i++)
        {
            playerIds.Add(searchList[i].PlayerId);
        }

        if (playerIds.Count == 0)
        {
            return RelationshipCheckReslut.NoPlayer;
        }
        this.ReqAddAllFriendsMessage(playerIds);

        return RelationshipCheckReslut.Success;
    }

    /// <summary>
    /// Refuses when GiftSend is already 1. The send result handlers set it to 1, and
    /// OnResRefreshGiftInfoMessage resets it to 0, which allows one send per friend per refresh.
    /// </summary>
    public RelationshipCheckReslut SendGiftToFriend(long playerId)
    {
        RelationshipPlayer friend = this.GetRelationshipPlayer(RelationshipType.FriendsList, playerId);
        if (friend.GiftSend == 1)
        {
            return RelationshipCheckReslut.Gived;
        }
        this.ReqSendGiftToFriendMessage(playerId);
        return RelationshipCheckReslut.Success;
    }

    /// <summary>
    /// Sends the send-all request only when at least one friend still has GiftSend 0. An empty
    /// friend list returns false with nothing sent.
    /// </summary>
    public bool SendGiftToAllFriends()
    {
        bool haveCanGivePlayer = false;
        List<RelationshipPlayer> friendsList = this.GetRelationshipPlayerList(RelationshipType.FriendsList);
        if (friendsList.Count > 0)
        {
            for (int i = 0, imax = friendsList.Count; i < imax; i++)
            {
                if (friendsList[i].GiftSend == 0)
                {
                    haveCanGivePlayer = true;
                    break;
                }
            }
        }
        if (!haveCanGivePlayer)
        {
            return false;
        }
        this.ReqSendGiftToAllFriendsMessage();
        return true;
    }

    /// <summary>
    /// GiftReceive 0 means there is nothing to collect from this friend, so no request is sent.
    /// </summary>
    public RelationshipCheckReslut ReceiveGiftFromFriend(long playerId)
    {
        RelationshipPlayer friend = this.GetRelationshipPlayer(RelationshipType.FriendsList, playerId);
        if (friend.GiftReceive == 0)
        {
            return RelationshipCheckReslut.Received;
        }
        this.ReqReceiveGiftMessage(playerId);
        return RelationshipCheckReslut.Success;
    }

    /// <summary>
    /// Sends the receive-all request only when at least one friend has GiftReceive 1. Otherwise it
    /// returns false and sends nothing.
    /// </summary>
    public bool ReceiveAllGift()
    {
        bool haveCanReceivePlayer = false;
        List<RelationshipPlayer> friendsList = this.GetRelationshipPlayerList(RelationshipType.FriendsList);
        if (friendsList.Count > 0)
        {
            for (int i = 0, imax = friendsList.Count; i < imax; i++)
            {
                if (friendsList[i].GiftReceive == 1)
                {
                    haveCanReceivePlayer = true;
                    break;
                }
            }
        }
        if (!haveCanReceivePlayer)
        {
            return false;
        }
        this.ReqReceiveAllGiftMessage();
        return true;
    }

    /// <summary>
    /// The Req senders below only build and send a message. Local state changes later, in the
    /// matching response handler.
    /// </summary>
    private void ReqReceiveAllGiftMessage()
    {
        ReqReceiveAllGiftMessage message = new ReqReceiveAllGiftMessage();
        UnityNetWork.Instance.SendMessage(message, false);
    }

    private void ReqReceiveGiftMessage(long playerId)
    {
        ReqReceiveGiftMessage message = new ReqReceiveGiftMessage();
        message.FromPlayerId = playerId;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    private void ReqSendGiftToAllFriendsMessage()
    {
        ReqSendGiftToAllFriendsMessage message = new ReqSendGiftToAllFriendsMessage();
        UnityNetWork.Instance.SendMessage(message, false);
    }

    private void ReqSendGiftToFriendMessage(long playerId)
    {
        ReqSendGiftToFriendsMessage message = new ReqSendGiftToFriendsMessage();
        message.ToPlayerId = playerId;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// Carries every id in one message. ResAddAllFriendsMessage reports which of them succeeded.
    /// </summary>
    private void ReqAddAllFriendsMessage(List<long> playerIds)
    {
        ReqAddAllFriendsMessage message = new ReqAddAllFriendsMessage();
        message.SetPlayerId(playerIds);
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// Result carries the AnswerType value as an int, as in the single reply message.
    /// </summary>
    private void ReqReplyAllMessage(int type)
    {
        ReqReplyAllMessage message = new ReqReplyAllMessage();
        message.Result = type;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    private void ReqReplyRelationshipMessage(AnswerType answerType, long fromPlayerId)
    {
        ReqReplyRelationshipMessage message = new ReqReplyRelationshipMessage();
        message.Result = (int)answerType;
        message.FromPlayerId = fromPlayerId;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// The type is sent as an int. OnResAddRelationshipPlayerMessage casts the echoed value back to
    /// pick the list.
    /// </summary>
    private void ReqAddRelationshipPlayer(RelationshipType type, long playerId)
    {
        ReqApplyAddRelationshipPlayerMessage message = new ReqApplyAddRelationshipPlayerMessage();
        message.RelationshipType = (int)type;
        message.PlayerId = playerId;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    private void ReqRemoveRelationshipPlayerMessage(RelationshipType type, List<long> playerIds)
    {
        ReqRemoveRelationshipPlayerMessage message = new ReqRemoveRelationshipPlayerMessage();
        message.RelationshipType = (int)type;
        message.SetPlayerId(playerIds);
        UnityNetWork.Instance.SendMessage(message, false);
    }

    public void ReqSearchPlayerByNameMessage(string searchName)
    {
        ReqSearchPlayerByNameMessage message = new ReqSearchPlayerByNameMessage();
        message.PlayerName = searchName;
        UnityNetWork.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// True from this client's refresh request until the next ResNewFriendsMessage. Only then does
    /// the SearchListChange cooldown start, so a list the server sends unasked does not lock the
    /// button.
    /// </summary>
    bool initiativeRefreshNewfriends = false;
    public void ReqRefreshNewFriendsMessage()
    {
        ReqRefreshNewFriendsMessage message = new ReqRefreshNewFriendsMessage();
        UnityNetWork.Instance.SendMessage(message, false);        
        initiativeRefreshNewfriends = true;
    }

    /// <summary>
    /// Orders CharacterSyncInfo entries with higher Fighting first.
    /// </summary>
    int SortCharacter(CharacterSyncInfo left, CharacterSyncInfo right)
    {
        return left.Fighting > right.Fighting ? -1 : 1;
    }

    /// <summary>
    /// State 0 means the application went through: the player leaves SearchList, and the search
    /// view and friendship listeners are notified. Any other State goes to OnErrorMsgEvent as the
    /// error code.
    /// </summary>
    void OnResApplyAddRelationshipPlayerResultMessage(Message message)
    {
        ResApplyAddRelationshipPlayerResultMessage msg = message as ResApplyAddRelationshipPlayerResultMessage;

        if (msg.State == 0)
        {
            this.RemoveRelationshipPlayerImpl(RelationshipType.SearchList, msg.PlayerId);
            if (OnRefreshRelationshipEvent != null)
            {
                OnRefreshRelationshipEvent(RelationshipType.SearchList);
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
            if (OnResApplyAddRelationshipPlayerResultEvent != null)
            {
                OnResApplyAddRelationshipPlayerResultEvent();
            }
        }
        else if (OnErrorMsgEvent != null)
        {
            OnErrorMsgEvent(msg.State);
        }
    }

    /// <summary>
    /// Server push about the friend relation; other relation types are ignored. An Add puts the
    /// player into ApplyFriend, not FriendsList. A Del removes the player from FriendsList and also
    /// asks RecentContact views to redraw, though that list is not changed here.
    /// </summary>
    void OnResRelationshipPlayerNoticeMessage(Message message)
    {
        ResRelationshipPlayerNoticeMessage msg = message as ResRelationshipPlayerNoticeMessage;
        if (msg.RelationType == (int)RelationshipType.FriendsList)
        {
            if (msg.RelationControlType == (int)RelationControlType.Add)
            {
                this.AddRelationshipPlayerImpl(RelationshipType.ApplyFriend, msg.Relationship);
                if (OnRefreshRelationshipEvent != null)
                {
                    OnRefreshRelationshipEvent(RelationshipType.ApplyFriend);
                }
                if (OnFriendshipChange != null)
                {
                    OnFriendshipChange();
                }
            }
            else if (msg.RelationControlType == (int)RelationControlType.Del)
            {
                this.RemoveRelationshipPlayerImpl(RelationshipType.FriendsList, msg.Relationship.PlayerId);
                if (OnRefreshRelationshipEvent != null)
                {
                    OnRefreshRelationshipEvent(RelationshipType.FriendsList);
                    OnRefreshRelationshipEvent(RelationshipType.RecentContact);
                }
                if (OnFriendshipChange != null)
                {
                    OnFriendshipChange();
                }
            }
        }
    }

    /// <summary>
    /// With Result 0, msg.Player is inserted under the echoed type using the per-type rules, and
    /// that type refreshes. A non-zero Result goes to OnErrorMsgEvent. OnAddRelationshipEvent fires
    /// on both paths.
    /// </summary>
    void OnResAddRelationshipPlayerMessage(Message message)
    {
        ResAddRelationshipPlayerMessage msg = message as ResAddRelationshipPlayerMessage;
        RelationshipType relationshipType = (RelationshipType)msg.RelationshipType;
        AddRelationshipResult result = AddRelationshipResult.Success;
        if (msg.Result == 0)
        {
            this.AddRelationshipPlayerImpl(relationshipType, msg.Player);
            if (OnRefreshRelationshipEvent != null)
            {
                OnRefreshRelationshipEvent(relationshipType);
            }
            // The same id may also sit in the recent list, so that view redraws too.
            if (OnRefreshRelationshipEvent != null && this.GetRelationshipPlayer(RelationshipType.RecentContact, msg.Player.PlayerId) != null)
            {
                OnRefreshRelationshipEvent(RelationshipType.RecentContact);
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
        else if (OnErrorMsgEvent != null)
        {
            OnErrorMsgEvent(msg.Result);
        }
        if (OnAddRelationshipEvent != null)
        {
            OnAddRelationshipEvent(relationshipType, result);
        }
    }

    /// <summary>
    /// State is the request outcome and Result is the answer. With State 0 and Result 0, the
    /// applicant's ApplyFriend object moves into FriendsList, which re-sorts it and drops it from
    /// SearchList. With State 0 and any other Result, the application is only removed. Either way,
    /// ApplyFriend refreshes.
    /// </summary>
    void OnResReplyRelationshipMessage(Message message)
    {
        ResReplyRelationshipMessage msg = message as ResReplyRelationshipMessage;
        if (msg.State == 0)
        {
            if (msg.Result == 0)
            {
                // The applicant must be looked up here, before the removal further down takes it
                // out of ApplyFriend, because that entry holds the player data being moved.
                RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.ApplyFriend, msg.FromPlayerId);
                this.AddRelationshipPlayerImpl(RelationshipType.FriendsList, player);
                if (OnRefreshRelationshipEvent != null)
                {
                    OnRefreshRelationshipEvent(RelationshipType.FriendsList);
                    if (this.GetRelationshipPlayer(RelationshipType.RecentContact, player.PlayerId) != null)
                    {
                        OnRefreshRelationshipEvent(RelationshipType.RecentContact);
                    }
                }
                if (OnFriendshipChange != null)
                {
                    OnFriendshipChange();
                }
            }
            this.RemoveRelationshipPlayerImpl(RelationshipType.ApplyFriend, msg.FromPlayerId);
            if (OnRefreshRelationshipEvent != null)
            {
                OnRefreshRelationshipEvent(RelationshipType.ApplyFriend);
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
        else if (OnErrorMsgEvent != null)
        {
            OnErrorMsgEvent(msg.State);
        }
    }

    /// <summary>
    /// With Result 0, every echoed id is removed from the echoed type and that type refreshes.
    /// Otherwise the Result goes to OnErrorMsgEvent. OnRemoveRelationshipEvent fires on both paths.
    /// </summary>
    void OnResRemoveRelationshipPlayerMessage(Message message)
    {
        ResRemoveRelationshipPlayerMessage msg = message as ResRemoveRelationshipPlayerMessage;
        RelationshipType relationshipType = (RelationshipType)msg.RelationshipType;
        RemoveRelationshipResult result = RemoveRelationshipResult.Success;
        if (msg.Result == 0)
        {
            List<long> playerIds = msg.GetPlayerId();
            for (int i = 0; i < playerIds.Count; i++)
            {
                this.RemoveRelationshipPlayerImpl(relationshipType, playerIds[i]);
            }
            if (OnRefreshRelationshipEvent != null)
            {
                OnRefreshRelationshipEvent(relationshipType);
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
        else if (OnErrorMsgEvent != null)
        {
            OnErrorMsgEvent(msg.Result);
        }
        if (OnRemoveRelationshipEvent != null)
        {
            OnRemoveRelationshipEvent(relationshipType, result);
        }
    }

    /// <summary>
    /// SearchList is cleared on every response, even an empty one. OnSearchFriendResultEvent fires
    /// only when new entries arrived. Example: an empty reply leaves SearchList empty and raises no
    /// search event. The cooldown starts only after a refresh this client asked for.
    /// </summary>
    void OnResNewFriendsMessage(Message message)
    {
        List<RelationshipPlayer> searchPlayerList = this.GetRelationshipPlayerList(RelationshipType.SearchList);
        searchPlayerList.Clear();
        ResNewFriendsMessage msg = message as ResNewFriendsMessage;
        var newList = msg.GetNewFriendList();
        if (newList.Count > 0)
        {
            this.AddRelationshipPlayersImpl(RelationshipType.SearchList, newList);
            if (OnSearchFriendResultEvent != null)
            {
                OnSearchFriendResultEvent();
            }
        }

        if (initiativeRefreshNewfriends)
        {
            initiativeRefreshNewfriends = false;
            SetBtnCD(LockBtnType.SearchListChange);
        }
    }

    /// <summary>
    /// Ids in GetSucFromPlayerIds leave ApplyFriend whatever Result is. Only with Result 0 are they
    /// first moved into FriendsList. The move loop must look players up before
    /// RemoveRelationshipPlayersImpl deletes them from ApplyFriend.
    /// </summary>
    void OnResReplyAllMessage(Message message)
    {
        ResReplyAllMessage msg = message as ResReplyAllMessage;
        List<long> playerIds = msg.GetSucFromPlayerIds();
        if (msg.Result == 0)
        {
            for (int i = 0, pnt = playerIds.Count; i < pnt; i++)
            {
                RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.ApplyFriend, playerIds[i]);
                this.AddRelationshipPlayerImpl(RelationshipType.FriendsList, player);
            }
        }

        this.RemoveRelationshipPlayersImpl(RelationshipType.ApplyFriend, playerIds);
        if (OnRefreshRelationshipEvent != null)
        {
            OnRefreshRelationshipEvent(RelationshipType.ApplyFriend);
        }
        if (OnFriendshipChange != null)
        {
            OnFriendshipChange();
        }

        if (reqReply)
        {
            reqReply = false;
            SetBtnCD(LockBtnType.OneKeyApply);
        }
    }

    /// <summary>
    /// Players applied to successfully leave SearchList. Ids not reported as successful stay
    /// listed. The search view redraws afterwards.
    /// </summary>
    void OnResAddAllFriendsMessage(Message message)
    {
        ResAddAllFriendsMessage msg = message as ResAddAllFriendsMessage;
        List<RelationshipPlayer> searchPlayerList = this.GetRelationshipPlayerList(RelationshipType.SearchList);
        List<long> playerIds = msg.GetSucApplyList();
        this.RemoveRelationshipPlayersImpl(RelationshipType.SearchList, playerIds);
        if (OnSearchFriendResultEvent != null)
        {
            OnSearchFriendResultEvent();
        }
    }

    /// <summary>
    /// On State 0 the friend is marked GiftSend 1, so SendGiftToFriend refuses another send until
    /// the daily refresh.
    /// </summary>
    void OnResSendGiftResultMessage(Message message)
    {
        ResSendGiftResultMessage msg = message as ResSendGiftResultMessage;
        if (msg.State == 0)
        {
            RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, msg.ToPlayerId);
            player.GiftSend = 1;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.FriendsList, msg.ToPlayerId);
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
        else if (OnErrorMsgEvent != null)
        {
            OnErrorMsgEvent(msg.State);
        }
    }

    /// <summary>
    /// Marks each reported id as sent. An empty success list raises no event, and this handler has
    /// no error path.
    /// </summary>
    void OnResSendAllGiftResultMessage(Message message)
    {
        ResSendAllGiftResultMessage msg = message as ResSendAllGiftResultMessage;
        var playerIds = msg.GetSucToPlayerIds();
        if (playerIds.Count > 0)
        {
            for (int i = 0, imax = playerIds.Count; i < imax; i++)
            {
                RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, playerIds[i]);
                player.GiftSend = 1;
            }
            if (OnRefreshRelationshipEvent != null)
            {
                OnRefreshRelationshipEvent(RelationshipType.FriendsList);
            }

            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
    }

    /// <summary>
    /// On State 0 the friend's pending gift is cleared and the daily count goes up by one.
    /// </summary>
    void OnResReceiveGiftMessage(Message message)
    {
        ResReceiveGiftMessage msg = message as ResReceiveGiftMessage;
        if (msg.State == 0)
        {
            RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, msg.FromPlayerId);
            player.GiftReceive = 0;
            this._dailyReceivedCount++;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.FriendsList, player.PlayerId);
            }
            if (OnDailyReveivedCountChangeEvent != null)
            {
                OnDailyReveivedCountChangeEvent();
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
        else if (OnErrorMsgEvent != null)
        {
            OnErrorMsgEvent(msg.State);
        }
    }

    /// <summary>
    /// Clears every reported friend's pending gift and adds the success count. Example: three ids
    /// with a count of 2 give 5. An empty list changes nothing and raises no event.
    /// </summary>
    void OnResReceiveAllGiftMessage(Message message)
    {
        ResReceiveAllGiftMessage msg = message as ResReceiveAllGiftMessage;
        List<long> sucIds = msg.GetSucFromPlayerIds();
        if (sucIds.Count > 0)
        {
            for (int i = 0, imax = sucIds.Count; i < imax; i++)
            {
                RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, sucIds[i]);
                player.GiftReceive = 0;
            }
            this._dailyReceivedCount += sucIds.Count;
            if (OnRefreshRelationshipEvent != null)
            {
                OnRefreshRelationshipEvent(RelationshipType.FriendsList);
            }
            if (OnDailyReveivedCountChangeEvent != null)
            {
                OnDailyReveivedCountChangeEvent();
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
    }

    /// <summary>
    /// Each of the four lists is searched on its own, and the change is applied to every match. One
    /// info-change event fires per list that holds the player. SearchList entries are not updated.
    /// A Level or OfflineTime change does not re-sort the friends.
    /// </summary>
    void OnResRelationshipPlayerInfoChangeMessage(Message message)
    {
        ResRelationshipPlayerInfoChangeMessage msg = message as ResRelationshipPlayerInfoChangeMessage;
        RelationshipPlayer friend = this.GetRelationshipPlayer(RelationshipType.FriendsList, msg.PlayerId);
        if (friend != null)
        {
            SetPlayerAttriValue(friend, (RelationPlayerInfoChange)msg.Type, msg.Value);
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.FriendsList, msg.PlayerId);
            }
        }
        RelationshipPlayer black = this.GetRelationshipPlayer(RelationshipType.BlackList, msg.PlayerId);
        if (black != null)
        {
            SetPlayerAttriValue(black, (RelationPlayerInfoChange)msg.Type, msg.Value);
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.BlackList, msg.PlayerId);
            }
        }
        RelationshipPlayer recent = this.GetRelationshipPlayer(RelationshipType.RecentContact, msg.PlayerId);
        if (recent != null)
        {
            SetPlayerAttriValue(recent, (RelationPlayerInfoChange)msg.Type, msg.Value);

            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.RecentContact, msg.PlayerId);
            }
        }
        RelationshipPlayer apply = this.GetRelationshipPlayer(RelationshipType.ApplyFriend, msg.PlayerId);
        if (apply != null)
        {
            SetPlayerAttriValue(apply, (RelationPlayerInfoChange)msg.Type, msg.Value);

            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.ApplyFriend, msg.PlayerId);
            }
        }
    }

    /// <summary>
    /// Applies a rename to every list holding the id and fires one event per list. SearchList
    /// entries keep the old name.
    /// </summary>
    void OnResRelationshipPlayerChangeNameMessage(Message message)
    {
        ResRelationshipPlayerChangeNameMessage msg = message as ResRelationshipPlayerChangeNameMessage;
        RelationshipPlayer friend = this.GetRelationshipPlayer(RelationshipType.FriendsList, msg.PlayerId);
        if (friend != null)
        {
            friend.PlayerName = msg.PlayerName;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.FriendsList, msg.PlayerId);
            }
        }
        RelationshipPlayer black = this.GetRelationshipPlayer(RelationshipType.BlackList, msg.PlayerId);
        if (black != null)
        {
            black.PlayerName = msg.PlayerName;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.BlackList, msg.PlayerId);
            }
        }
        RelationshipPlayer recent = this.GetRelationshipPlayer(RelationshipType.RecentContact, msg.PlayerId);
        if (recent != null)
        {
            recent.PlayerName = msg.PlayerName;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.RecentContact, msg.PlayerId);
            }
        }
        RelationshipPlayer apply = this.GetRelationshipPlayer(RelationshipType.ApplyFriend, msg.PlayerId);
        if (apply != null)
        {
            apply.PlayerName = msg.PlayerName;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.ApplyFriend, msg.PlayerId);
            }
        }
    }

    void OnResRelationshipPlayerListMessage(Message message)
    {
        ResRelationshipPlayerListMessage msg = message as ResRelationshipPlayerListMessage;        
        // The recent list may be the cache entry itself, so it is swapped for a new list before the
        // clearing below and the cached recent contacts are kept. The old lists are cleared, then
        // the friend, blacklist, apply and search entries are replaced by new list objects from
        // the message. Any caller still holding a list returned earlier keeps the cleared one and
        // does not see the new data.
        this._relationshipPlayersDic[RelationshipType.RecentContact] = new List<RelationshipPlayer>();
        foreach (List<RelationshipPlayer> playerList in this._relationshipPlayersDic.Values)
        {
            playerList.Clear();
        }
        this._relationshipPlayersDic[RelationshipType.FriendsList] = msg.GetFriendList();
        this._relationshipPlayersDic[RelationshipType.BlackList] = msg.GetBlackPlayerList();
        this._relationshipPlayersDic[RelationshipType.ApplyFriend] = msg.GetApplyList();
        this._relationshipPlayersDic[RelationshipType.SearchList] = msg.GetNewFriendList();
        // The recent-contact list has no server copy. It is restored from the local cache for the
        // current main player id; if there is no entry for that id, the new empty list stays in
        // place.
        GetCachedRecentList();
        GameManager.Instance.ChatMgr.GetWhipserCachedRecentChatList();
        // The server's count replaces any value counted locally.
        _dailyReceivedCount = msg.DailyReceivedCount;

        if (OnDailyReveivedCountChangeEvent != null)
        {
            OnDailyReveivedCountChangeEvent();
        }

        // All five lists were replaced, so each view is told to redraw.
        if (OnRefreshRelationshipEvent != null)
        {
            OnRefreshRelationshipEvent(RelationshipType.ApplyFriend);
            OnRefreshRelationshipEvent(RelationshipType.BlackList);
            OnRefreshRelationshipEvent(RelationshipType.FriendsList);
            OnRefreshRelationshipEvent(RelationshipType.SearchList);
            OnRefreshRelationshipEvent(RelationshipType.RecentContact);
        }
        if (OnFriendshipChange != null)
        {
            OnFriendshipChange();
        }
    }

    /// <summary>
    /// Daily reset: every friend's GiftSend returns to 0 and the received count to 0. GiftReceive
    /// flags are left as they are.
    /// </summary>
    void OnResRefreshGiftInfoMessage(Message message)
    {
        ResRefreshGiftInfoMessage msg = message as ResRefreshGiftInfoMessage;
        List<RelationshipPlayer> friendsList = GetRelationshipPlayerList(RelationshipType.FriendsList);
        for (int i = 0, imax = friendsList.Count; i < imax; i++)
        {
            RelationshipPlayer player = friendsList[i];
            player.GiftSend = 0;
        }
        this._dailyReceivedCount = 0;

        if (OnDailyReveivedCountChangeEvent != null)
        {
            OnDailyReveivedCountChangeEvent();
        }
        if (OnRefreshRelationshipEvent != null)
        {
            OnRefreshRelationshipEvent(RelationshipType.FriendsList);
        }
        if (OnFriendshipChange != null)
        {
            OnFriendshipChange();
        }
    }

    /// <summary>
    /// Maps a change type to the matching field, narrowing GiftSend to a byte. Change types not
    /// listed leave the player unchanged.
    /// </summary>
    void SetPlayerAttriValue(RelationshipPlayer player, RelationPlayerInfoChange type, int value)
    {
        switch (type)
        {
            case RelationPlayerInfoChange.CharacterId:
                player.CharacterId = value;
                break;
            case RelationPlayerInfoChange.CharacterStage:
                player.StageLevel = value;
                break;
            case RelationPlayerInfoChange.CharacterGrowth:
                player.GrowthLevel = value;
                break;
            case RelationPlayerInfoChange.PlayerLevel:
                player.Level = value;
                break;
            case RelationPlayerInfoChange.OfflineTime:
                player.OfflineTime = value;
                break;
            case RelationPlayerInfoChange.PlayerVIP:
                player.Vip = value;
                break;
            case RelationPlayerInfoChange.GiftSend:
                player.GiftSend = (byte)value;
                break;
            case RelationPlayerInfoChange.AreanRank:
                player.ArenaRank = value;
                break;
        }
    }

    /// <summary>
    /// Reward results are shared with other systems, so only Friendship ones are handled. The list
    /// from GetRewardInfo is sorted in place by ItemId before being passed on.
    /// </summary>
    void OnResRewardResultMessage(Message message)
    {
        ResRewardResultMessage msg = message as ResRewardResultMessage;
        if (msg.SystemType != (int)SystemType.Friendship)
        {
            return;
        }
        var itemList = msg.GetRewardInfo();
        itemList.Sort(SortReward);
        if (OnGetRewardEvent != null)
        {
            OnGetRewardEvent(itemList);
        }
    }

    /// <summary>
    /// Orders by ItemId ascending.
    /// </summary>
    static int SortReward(ItemInfo a, ItemInfo b)
    {
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    /// <summary>
    /// Only level changes can open the system. Other attributes are ignored.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int level)
    {
        if (type == PlayerAttributeType.PlayerLevel)
        {
            CheckSystemOpen();
        }
    }

    /// <summary>
    /// A new-gift notice sets GiftReceive 1 on the sending friend. A sender not in the friend list
    /// is ignored.
    /// </summary>
    void OnResNewGiftNoticeMessage(Message message)
    {
        ResNewGiftNoticeMessage msg = message as ResNewGiftNoticeMessage;
        RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, msg.FromPlayerId);
        if (player != null)
        {
            player.GiftReceive = 1;
            if (OnResRelationshipPlayerInfoChange != null)
            {
                OnResRelationshipPlayerInfoChange(RelationshipType.FriendsList, msg.FromPlayerId);
            }
            if (OnFriendshipChange != null)
            {
                OnFriendshipChange();
            }
        }
    }

    /// <summary>
    /// True from ReplyAllApply until OnResReplyAllMessage. Only then is the OneKeyApply cooldown
    /// started.
    /// </summary>
    bool reqReply = false;

    /// <summary>
    /// A whisper target picked in chat moves to the head of the recent list, and listeners are told
    /// to open that chat.
    /// </summary>
    private void OnSelectWhisperPlayer(RelationshipPlayer relationshipPlayer)
    {
        AddRelationshipPlayerImpl(RelationshipType.RecentContact, relationshipPlayer);
        if (OnSelectWhisperPlayerChatEvent != null)
        {
            OnSelectWhisperPlayerChatEvent();
        }
    }

    /// <summary>
    /// Every handler added here has a matching removal in UnsubscribeEvent, and any new handler
    /// needs both.
    /// </summary>
    private void SubscribeEvent()
    {
        Protocol protocol = UnityNetWork.Instance.Protocol;
        protocol.OnResApplyAddRelationshipPlayerResultMessage += OnResApplyAddRelationshipPlayerResultMessage;
        protocol.OnResRelationshipPlayerNoticeMessage += OnResRelationshipPlayerNoticeMessage;
        protocol.OnResAddRelationshipPlayerMessage += OnResAddRelationshipPlayerMessage;
        protocol.OnResReplyRelationshipMessage += OnResReplyRelationshipMessage;
        protocol.OnResRemoveRelationshipPlayerMessage += OnResRemoveRelationshipPlayerMessage;
        protocol.OnResNewFriendsMessage += OnResNewFriendsMessage;
        protocol.OnResReplyAllMessage += OnResReplyAllMessage;
        protocol.OnResAddAllFriendsMessage += OnResAddAllFriendsMessage;
        protocol.OnResSendGiftResultMessage += OnResSendGiftResultMessage;
        protocol.OnResSendAllGiftResultMessage += OnResSendAllGiftResultMessage;
        protocol.OnResReceiveGiftMessage += OnResReceiveGiftMessage;
        protocol.OnResReceiveAllGiftMessage += OnResReceiveAllGiftMessage;
        protocol.OnResRelationshipPlayerInfoChangeMessage += OnResRelationshipPlayerInfoChangeMessage;
        protocol.OnResRelationshipPlayerChangeNameMessage += OnResRelationshipPlayerChangeNameMessage;
        protocol.OnResRelationshipPlayerListMessage += OnResRelationshipPlayerListMessage;
        protocol.OnResRefreshGiftInfoMessage += OnResRefreshGiftInfoMessage;
        protocol.OnResNewGiftNoticeMessage += OnResNewGiftNoticeMessage;
        protocol.OnResRewardResultMessage += OnResRewardResultMessage;
        GameManager.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        GameManager.Instance.ChatMgr.OnSelectWhisperPlayerEvent += OnSelectWhisperPlayer;
    }

    /// <summary>
    /// Each block is skipped when its singleton tests false, so Destroy makes no call on a manager
    /// that no longer exists.
    /// </summary>
    private void UnsubscribeEvent()
    {
        if (UnityNetWork.Instance)
        {
            Protocol protocol = UnityNetWork.Instance.Protocol;
            protocol.OnResApplyAddRelationshipPlayerResultMessage -= OnResApplyAddRelationshipPlayerResultMessage;
            protocol.OnResRelationshipPlayerNoticeMessage -= OnResRelationshipPlayerNoticeMessage;
            protocol.OnResAddRelationshipPlayerMessage -= OnResAddRelationshipPlayerMessage;
            protocol.OnResReplyRelationshipMessage -= OnResReplyRelationshipMessage;
            protocol.OnResRemoveRelationshipPlayerMessage -= OnResRemoveRelationshipPlayerMessage;
            protocol.OnResNewFriendsMessage -= OnResNewFriendsMessage;
            protocol.OnResReplyAllMessage -= OnResReplyAllMessage;
            protocol.OnResAddAllFriendsMessage -= OnResAddAllFriendsMessage;
            protocol.OnResSendGiftResultMessage -= OnResSendGiftResultMessage;
            protocol.OnResSendAllGiftResultMessage -= OnResSendAllGiftResultMessage;
            protocol.OnResReceiveGiftMessage -= OnResReceiveGiftMessage;
            protocol.OnResReceiveAllGiftMessage -= OnResReceiveAllGiftMessage;
            protocol.OnResRelationshipPlayerInfoChangeMessage -= OnResRelationshipPlayerInfoChangeMessage;
            protocol.OnResRelationshipPlayerChangeNameMessage -= OnResRelationshipPlayerChangeNameMessage;
            protocol.OnResRelationshipPlayerListMessage -= OnResRelationshipPlayerListMessage;
            protocol.OnResRefreshGiftInfoMessage -= OnResRefreshGiftInfoMessage;
            protocol.OnResNewGiftNoticeMessage -= OnResNewGiftNoticeMessage;
            protocol.OnResRewardResultMessage -= OnResRewardResultMessage;
        }
        if (GameManager.Instance)
        {
            GameManager.Instance.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            GameManager.Instance.ChatMgr.OnSelectWhisperPlayerEvent -= OnSelectWhisperPlayer;
        }
    }

    /// <summary>
    /// The first call for a button type creates its cooldown and registers it in both collections.
    /// Later calls restart the same object with LOCK_BTN_TIME.
    /// </summary>
    private void SetBtnCD(LockBtnType lockBtnType)
    {
        LockBtnCD cd = null;
        if (!_lockBtnCDDic.TryGetValue(lockBtnType, out cd))
        {
            cd = new LockBtnCD(lockBtnType, this.LOCK_BTN_TIME);
            _lockBtnCDDic.Add(lockBtnType, cd);
            _lockBtnCDList.Add(cd);
        }
        else
        {
            cd.ResetTime(LOCK_BTN_TIME);
        }
    }

    /// <summary>
    /// Uses the friend entry if there is one, else the existing recent entry, moves it to the head
    /// of the recent list, then raises OnLunchChatEvent.
    /// </summary>
    public void LaunchChat(long playerId)
    {
        RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, playerId);
        if (player == null)
        {
            player = this.GetRelationshipPlayer(RelationshipType.RecentContact, playerId);
        }
        AddRelationshipPlayerImpl(RelationshipType.RecentContact, player);
        if (OnLunchChatEvent != null)
        {
            OnLunchChatEvent();
        }
    }

    /// <summary>
    /// Builds a new entry from the sync info and puts it at the head of the recent list. Any recent
    /// entry with the same id is replaced by it.
    /// </summary>
    public void LaunchChat(PlayerSyncSimpleInfo _simplePlayer)
    {
        RelationshipPlayer player = this.GetRelationshipPlayer(RelationshipType.FriendsList, _simplePlayer.PlayerId);
        if (player == null)
        {
            player = this.GetRelationshipPlayer(RelationshipType.RecentContact, _simplePlayer.PlayerId);
        }
        player = new RelationshipPlayer();
        player.PlayerId = _simplePlayer.PlayerId;
        player.PlayerName = _simplePlayer.PlayerName;
        player.CharacterId = _simplePlayer.CharacterSyncSimpleInfo.CharacterId;
        player.StageLevel = _simplePlayer.CharacterSyncSimpleInfo.StageLevel;
        player.GrowthLevel = _simplePlayer.CharacterSyncSimpleInfo.GrowthLevel;
        // -1 is the OfflineTime value that SortFriendPlayer ranks ahead of all others.
        player.OfflineTime = -1;
        player.Vip = _simplePlayer.VipLevel;
        AddRelationshipPlayerImpl(RelationshipType.RecentContact, player);
        if (OnLunchChatEvent != null)
        {
            OnLunchChatEvent();
        }
    }

    /// <summary>
    /// Puts the player at the head of the recent list and redraws only that view.
    /// </summary>
    public void AddPlayerToRecentList(RelationshipPlayer player)
    {
        AddRelationshipPlayerImpl(RelationshipType.RecentContact, player);
        if (OnRefreshRelationshipEvent != null)
        {
            OnRefreshRelationshipEvent(RelationshipType.RecentContact);
        }
    }

    /// <summary>
    /// A missing or empty file gives an empty dictionary. Otherwise the JSON is read as a map from
    /// main player id to that account's recent list.
    /// </summary>
    private void LoadLocalCache()
    {       
        string json = ResourceManager.LoadTextFile("Cache/FriendRecentlistCache", ".txt");
        if (string.IsNullOrEmpty(json))
        {
            this._cachedRecentListDict = new Dictionary<long, List<RelationshipPlayer>>();
        }        
        else
        {
            this._cachedRecentListDict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<long, List<RelationshipPlayer>>>(json);
        }        
    }

    /// <summary>
    /// Stores the live recent list object under the current main player id, so the JSON written by
    /// Save reflects the list at Save time. Both branches store the same list object.
    /// </summary>
    private void CacheRecentList()
    {
        long mainPlayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<RelationshipPlayer> recentList = this.GetRelationshipPlayerList(RelationshipType.RecentContact);
        if (this._cachedRecentListDict.ContainsKey(mainPlayerId))
        {
            this._cachedRecentListDict[mainPlayerId] = this.GetRelationshipPlayerList(RelationshipType.RecentContact);
        }
        else
        {
            this._cachedRecentListDict.Add(mainPlayerId, recentList);
        }
    }

    /// <summary>
    /// Caches the current account's list first, then writes the whole dictionary, covering every
    /// account, as compact JSON to the path LoadLocalCache reads.
    /// </summary>
    public override void Save()
    {
        CacheRecentList();
        if (this._cachedRecentListDict == null)
        {
            return;
        }        
        string finalData = Newtonsoft.Json.JsonConvert.SerializeObject(this._cachedRecentListDict, Newtonsoft.Json.Formatting.None);
        ResourceManager.SaveTextFile("Cache/FriendRecentlistCache", finalData, ".txt");
    }

    /// <summary>
    /// Runs after the recent entry was reset to an empty list. If the account has a cache entry,
    /// that object becomes the recent list, so later edits to recent contacts also land in the
    /// cache before Save runs.
    /// </summary>
    private void GetCachedRecentList()
    {
        List<RelationshipPlayer> recentPlayers = this._relationshipPlayersDic[RelationshipType.RecentContact];
        long mainPlayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (this._cachedRecentListDict.ContainsKey(mainPlayerId))
        {
            recentPlayers = this._cachedRecentListDict[mainPlayerId];
        }
        this._relationshipPlayersDic[RelationshipType.RecentContact] = recentPlayers;
    }

    /// <summary>
    /// Membership test by id in the list for the type.
    /// </summary>
    public bool IsInRelationshipList(RelationshipType type, long playerId)
    {
        List<RelationshipPlayer> playerList = GetRelationshipPlayerList(type);
        return (GetRelationshipPlayer(playerList, playerId) != null);
    }

    /// <summary>
    /// Membership test by exact, case-sensitive name.
    /// </summary>
    public bool IsInRelationshipList(RelationshipType type, string playerName)
    {
        List<RelationshipPlayer> playerList = GetRelationshipPlayerList(type);
        return (GetRelationshipPlayer(playerList, playerName) != null);
    }
}

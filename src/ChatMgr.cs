/*
 * Keeps the client's chat state. It turns server chat, announcement and silence messages into
 * per-channel message lists, a small preview feed and a rolling announcement queue, and raises
 * events so listeners can react. Protocol handlers are hooked in the constructor and manager
 * events in Init, and Destroy removes both. Init also loads the per-player whisper cache from disk
 * and starts a one-second timer that counts down the world and gang send intervals. Incoming chat
 * lines go through AddChatMsg or AddChatMsgToChannel, which recycle the oldest entry once a list
 * reaches its cap, and Save writes recent whisper history back to the local cache file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class ChatMgr : GameSystem
{
    /// <summary>
    /// Raised with the public channel and the stored message after each add, unless the filter
    /// hides that channel copy; see AddChatMsgToChannel.
    /// </summary>
    public event Callback<ChatChannel, ChatMsg> OnNewChatEvent;
    public event Callback OnNewMsgNoticeEvent;
    public event Callback<PlayerLink> OnSelectPlayerLinkEvent;
    public event Callback<RelationshipPlayer> OnSelectWhisperPlayerEvent;
    /// <summary>
    /// Raised after each rolling announcement is queued; listeners pull entries with
    /// GetRollingAnnouncement.
    /// </summary>
    public event Callback OnNewRollingAnnouncementEvent;
    /// <summary>
    /// Raised only when the free-world-speak privilege actually flips, as reported by
    /// UpdateFreeSendWorldMsgState.
    /// </summary>
    public event Callback OnFreeSendWorldMsgStateChangedEvent;
    /// <summary>
    /// Raised from the HasPreviewInfo setter, and only when its value changes.
    /// </summary>
    public event Callback OnHasPreviewChatStateChangedEvent;

    private bool _hasNewMsgNotice;

    // 表情图片
    private List<int> _emojiIdList = new List<int>();

    public List<int> EmojiList
    {
        get
        {
            // Filled lazily on first read from the emoji resource config; if that config has no
            // entries, the list stays empty and the config is read again on every access.
            if (_emojiIdList.Count == 0)
            {
                ResourceConfig emojiConfig = ResourceConfig.GetResourceConfig(ResourceConfig.ResourceType.Emoji);
                List<ResourceConfig.Resource> list = emojiConfig.configList;
                for (int i = 0; i < list.Count; i++)
                {
                    _emojiIdList.Add(list[i].id);
                }
            }
            return _emojiIdList;
        }
    }

    /// <summary>
    /// Static, so it goes through the instance held by GameManager, and that instance must already
    /// exist.
    /// </summary>
    public static bool IsValidEmojiId(int id)
    {
        List<int> list = Singleton<GameManager>.Instance.ChatMgr.EmojiList;
        return list.Contains(id);
    }

    // 聊天链接
    private JsonSerializerSettings _chatJsonSetting;

    /// <summary>
    /// Cache of parsed link objects keyed by their JSON text, so a repeated click on the same link
    /// skips parsing; _linkUrlList keeps insertion order for eviction.
    /// </summary>
    private Dictionary<string, ChatLink> _chatLinkDic;
    private List<string> _linkUrlList;

    /// <summary>
    /// One shared PlayerLink that each incoming chat handler overwrites and serializes at once;
    /// each message keeps the JSON string, not this object.
    /// </summary>
    private PlayerLink _defaultPlayerLink;
    /// <summary>
    /// Upper bound on _chatLinkDic; when it is reached, GoLink drops the oldest url first.
    /// </summary>
    private const int MAX_LINK_COUNT = 30;

    public ChatMgr()
    {
        // 消息监听
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        // These subscriptions are undone in Destroy, so any handler added here needs a matching
        // removal there.
        protocol.OnResAnnouncementIMMessage += OnResAnnouncementIMMsg;
        protocol.OnResSendPrivateChatMessage += OnResWhisperMsg;
        protocol.OnResSendGangMessage += OnResGangMsg;
        protocol.OnResSendWorldMessage += OnResWorldMsg;
        protocol.OnResSilenceMessage += OnResSilenceMsg;
        protocol.OnResGMAnnouncementIMMessage += OnResGMAnnouncementIMMsg;
        protocol.OnResServerAnnouncementsMessage += OnResServerAnnouncementsMsg;
        protocol.OnResRelationshipPlayerNoticeMessage += OnResRelationshipPlayerNoticeMsg;

        // Objects type-name handling writes and reads $type for chat link JSON, which lets a
        // ChatLink subclass come back as itself in GoLink.
        _chatJsonSetting = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };
        _chatLinkDic = new Dictionary<string, ChatLink>();
        _linkUrlList = new List<string>();
        _defaultPlayerLink = new PlayerLink(0, string.Empty);

        // World messages are kept twice, once in World and once in WorldAndAnnouncement next to
        // announcements, so the filter toggle can switch lists without rebuilding them.
        _chatMsgDic = new Dictionary<ChatInnerChannel, List<ChatMsg>>();
        _chatMsgDic.Add(ChatInnerChannel.WorldAndAnnouncement, new List<ChatMsg>());
        _chatMsgDic.Add(ChatInnerChannel.World, new List<ChatMsg>());
        _chatMsgDic.Add(ChatInnerChannel.Gang, new List<ChatMsg>());
        _chatMsgDic.Add(ChatInnerChannel.Whisper, new List<ChatMsg>());
        _chatWhisperList = new List<ChatMsg>();
        _previewChatMsg = new List<ChatMsg>();
        _previewList = new List<PreviewChat>();

        // Matches any text starting with '&'; IsGmCommand uses it to tell GM commands from chat.
        _gmReg = new Regex("^&.*");

        _rollingAnnouncementList = new List<RollingAnnouncement>();
        _serverAnnouncement = new List<string>();
    }

    /// <summary>
    /// Default cap for each channel list; Init replaces it with MessageAmount from global setting
    /// 1.
    /// </summary>
    int MAX_CHANNLE_MSG_COUNT = 100;
    /// <summary>
    /// Cap for the preview feed that all channels share.
    /// </summary>
    int MAX_PREVIEW_MSG_COUNT = 10;

    /// <summary>
    /// Whisper history keyed by the logged-in player's id; LoadLocalCache fills it and Save
    /// rewrites it.
    /// </summary>
    Dictionary<long, List<ChatMsg>> _cachedRencentChatMsgListDict = new Dictionary<long, List<ChatMsg>>();

    public override void Destroy()
    {
        // 事件监听
        if (_chatGapTimer != null)
        {
            _chatGapTimer.Cancel();
            _chatGapTimer = null;
        }

        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        if (netWork != null)
        {
            Protocol protocol = netWork.Protocol;
            protocol.OnResAnnouncementIMMessage -= OnResAnnouncementIMMsg;
            protocol.OnResSendPrivateChatMessage -= OnResWhisperMsg;
            protocol.OnResSendGangMessage -= OnResGangMsg;
            protocol.OnResSendWorldMessage -= OnResWorldMsg;
            protocol.OnResSilenceMessage -= OnResSilenceMsg;
            protocol.OnResGMAnnouncementIMMessage -= OnResGMAnnouncementIMMsg;
            protocol.OnResServerAnnouncementsMessage -= OnResServerAnnouncementsMsg;
            protocol.OnResRelationshipPlayerNoticeMessage -= OnResRelationshipPlayerNoticeMsg;
        }

        GameManager manager = Singleton<GameManager>.Instance;
        if (manager != null)
        {
            manager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            manager.GangMgr.OnQuitGangEvent -= OnQuitGang;
            manager.Mission.OnLevelRecordChangedEvent -= OnLevelRecordChange;
        }
    }

    public override void Init()
    {
        // 数据表
        GlobalSetting gobalSetting = Singleton<ConfigManager>.Instance.GlobalSetting.GetConfigById(1);
        // The config value replaces the default of 100 before any messages are stored;
        // AddChatMsgToChannel compares list sizes against it.
        MAX_CHANNLE_MSG_COUNT = gobalSetting.MessageAmount;

        // 事件监听
        GameManager manager = Singleton<GameManager>.Instance;
        // These hooks need GameManager's VipMgr, GangMgr and Mission, and Destroy removes them.
        manager.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        manager.GangMgr.OnQuitGangEvent += OnQuitGang;
        manager.Mission.OnLevelRecordChangedEvent += OnLevelRecordChange;

        // The whisper cache must be loaded before GetWhipserCachedRecentChatList or Save run;
        // otherwise they work on the empty default dictionary.
        LoadLocalCache();
        // Drives UpdateGapTime about once a second on unscaled time; Destroy cancels this timer.
        _chatGapTimer = Singleton<TimerEventMgr>.Instance.Add(1f, UpdateGapTime, 0, 1f, TimeType.Unscaled);
    }

    public override void OnLogin(bool isInit)
    {
        // Only a first login resets the preview queue; later calls keep it.
        if (!isInit)
        {
            return;
        }

        _previewList.Clear();
        _hasPreviewInfo = false;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Resetting _isOpenPreview before the check means a passed level always sends the unlock
        // notice below, even when the flag was already set in a previous session.
        UpdateFreeSendWorldMsgState();
        _isOpenPreview = false;
        CheckOpenPreviewPanel();
    }

    /// <summary>
    /// True once the configured level is passed; after that, OnLevelRecordChange stops re-checking.
    /// </summary>
    bool _isOpenPreview;

    void CheckOpenPreviewPanel()
    {
        //检查配置的关卡是否已通关，通关即开启聊天系统
        int levelid = Singleton<ConfigManager>.Instance.ChatSetting.FindConfigById(1).NeedFinishLevel;
        // LevelDifficultyConfigs splits the configured value into a level id and a difficulty
        // before Mission is asked for its state.
        LevelState state = Singleton<GameManager>.Instance.Mission.GetLevelState(LevelDifficultyConfigs.GetLevelId(levelid), LevelDifficultyConfigs.GetLevelDifficulty(levelid));
        bool isOpen = state == LevelState.Passed;
        // The unlock manager is called only when the open state changes.
        if (_isOpenPreview != isOpen)
        {
            _isOpenPreview = isOpen;
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Chat, _isOpenPreview, 0);
        }
    }

    public override void OnLogout()
    {
        // Server announcements are dropped on every logout, while the lists below survive a
        // reconnect login.
        _serverAnnouncement.Clear();

        if (!Singleton<GameManager>.Instance.IsReconnectLogin)
        {
            _rollingAnnouncementList.Clear();  // 清空滚动公告

            foreach (List<ChatMsg> chatList in _chatMsgDic.Values)
            {
                chatList.Clear();
            }
        }
    }

    // 事件回调
    void OnVipPrivilegeChange()
    {
        // Fires the event only when the privilege state actually changed.
        if (UpdateFreeSendWorldMsgState() && OnFreeSendWorldMsgStateChangedEvent != null)
        {
            OnFreeSendWorldMsgStateChangedEvent();
        }
    }

    void OnQuitGang(long gangId)
    {
        // 清空帮派消息
        List<ChatMsg> gangMsgList = _chatMsgDic[ChatInnerChannel.Gang];
        // The list object stays in _chatMsgDic and only its entries go, so references held by
        // listeners stay valid.
        gangMsgList.Clear();
    }

    void OnLevelRecordChange()
    {
        // Once the panel is open, further level records can't change the state, so the config
        // lookup is skipped.
        if (_isOpenPreview)
        {
            return;
        }

        CheckOpenPreviewPanel();
    }

    bool UpdateFreeSendWorldMsgState()
    {
        // Returns true only when the flag flips, e.g. false before and IsFunctionOpen true now.
        bool oldStatus = _isFreeSendWorldMsg;
        PrivilegeInfo privilInfo = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FreeWorldSpeak);
        _isFreeSendWorldMsg = privilInfo.IsFunctionOpen();
        return (oldStatus != _isFreeSendWorldMsg);
    }

    List<ChatMsg> _previewChatMsg;
    public List<ChatMsg> PreviewChatMsg
    {
        get { return _previewChatMsg; }
    }
    List<PreviewChat> _previewList;
    bool _hasPreviewInfo = false;

    void OnResServerAnnouncementsMsg(Message message)
    {
        ResServerAnnouncementsMessage msg = message as ResServerAnnouncementsMessage;
        // Each message replaces the whole list with the server's contents.
        _serverAnnouncement = msg.GetContents();
    }

    void OnResRelationshipPlayerNoticeMsg(Message message)
    {
        ResRelationshipPlayerNoticeMessage msg = message as ResRelationshipPlayerNoticeMessage;
        if (msg.RelationType == (int)RelationshipType.BlackList && msg.RelationControlType == (int)RelationControlType.Add)
        {
        }
    }

    void OnResGMAnnouncementIMMsg(Message message)
    {
        ResGMAnnouncementIMMessage msg = message as ResGMAnnouncementIMMessage;
        // The GM text is placed into the format string of language entry 5005 before it is stored.
        string content = string.Format(LanUtil.GetLanStr(5005), msg.Content);
        AddChatMsgToChannel(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.Announcement, SpeakerType.System, content, null, string.Empty);

        // Socroll 1 also queues the same text for the rolling banner with the message's priority.
        if (msg.Socroll == 1)
        {
            AddRollingAnnouncement(content, msg.Priority);
        }
    }

    void OnResAnnouncementIMMsg(Message message)
    {
        ResAnnouncementIMMessage msg = message as ResAnnouncementIMMessage;
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        AnnouncementConfig announcement = configMgr.AnnouncementConfig.GetConfigById(msg.AnnouncementId);
        // Ids missing from the config are dropped without a chat line or banner.
        if (announcement == null)
        {
            return;
        }
        // The server's parameters fill the placeholders of the configured language string.
        string content = string.Format(LanUtil.GetLanStr(announcement.AnnouncementContentID), msg.GetParameters().ToArray());
        // UseChannel 0 posts to the world-and-announcement list; any other value posts to gang
        // chat.
        if (announcement.UseChannel == 0)
        {

            AddChatMsgToChannel(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.Announcement, SpeakerType.System, content, null, string.Empty);
        }
        else
        {
            AddChatMsgToChannel(ChatInnerChannel.Gang, ChatMsgType.Gang, SpeakerType.System, content, null, string.Empty);
        }

        // SocrollContent 1 also queues the text as a rolling announcement.
        if (announcement.SocrollContent == 1)
        {
            AddRollingAnnouncement(content, announcement.Priority);
        }
    }

    void OnResWhisperMsg(Message msg)
    {
        ResSendPrivateChatMessage rspmsg = msg as ResSendPrivateChatMessage;
        GameManager manager = Singleton<GameManager>.Instance;
        //检查发送者是否在黑名单里
        if (manager.FriendShipMgr.IsInRelationshipList(RelationshipType.BlackList, rspmsg.FromPlayerId))
            return;

        // For lines the player sent, the other side is the recipient; for received lines it is the
        // sender, so the link always points at the other party.
        long myPlayerId = manager.MainPlayer.PlayerInfo.PlayerId;
        bool isSelfSend = rspmsg.FromPlayerId == myPlayerId;
        string playerName = isSelfSend ? rspmsg.ToPlayerName : rspmsg.FromPlayerName;
        long playerId = isSelfSend ? rspmsg.ToPlayerId : rspmsg.FromPlayerId;

        // Fills the shared link object and serializes it at once, before any later handler can
        // overwrite it.
        _defaultPlayerLink.PlayerName = playerName;
        _defaultPlayerLink.PlayerId = playerId;
        string chatLinkJson = CreateChatLinkJson(playerName, true, _defaultPlayerLink);
        // Speaker 1 marks the local player and 2 anyone else; the gang and world handlers use the
        // same rule.
        SpeakerType speakerType = (SpeakerType)(isSelfSend ? 1 : 2);
        // Both ids are stored so GetWhisperChatMsgListByPlayerId and the cache can later match
        // either direction.
        ChatHeadInfo chatcharInfo = new ChatHeadInfo(rspmsg.FromCharId, rspmsg.FromStageLevel, rspmsg.FromGrowthLevel, rspmsg.FromPlayerId, rspmsg.ToPlayerId);
        AddChatMsg(ChatInnerChannel.Whisper, ChatMsgType.Whisper, (ChatContentType)rspmsg.Type, speakerType, chatLinkJson, rspmsg.Content, chatcharInfo);


        // Only received whispers touch the recent-contact list: an unknown sender is added with
        // fields copied from the message, then its entry is flagged as having a new message.
        if (!isSelfSend)
        {
            if (!Singleton<GameManager>.Instance.FriendShipMgr.IsInRelationshipList(RelationshipType.RecentContact, rspmsg.FromPlayerId))
            {
                // 把该好友添加到最近联系人列表
                RelationshipPlayer recentPlayer = new RelationshipPlayer();
                recentPlayer.PlayerId = rspmsg.FromPlayerId;
                recentPlayer.PlayerName = rspmsg.FromPlayerName;
                recentPlayer.MeetTime = 0;
                recentPlayer.CharacterId = rspmsg.FromCharId;
                recentPlayer.StageLevel = rspmsg.FromStageLevel;
                recentPlayer.GrowthLevel = rspmsg.FromGrowthLevel;
                recentPlayer.Level = rspmsg.FromLevel;
                recentPlayer.OfflineTime = -1;
                recentPlayer.Vip = rspmsg.FromVIP;
                recentPlayer.GiftSend = 0;
                recentPlayer.GiftReceive = 0;
                Singleton<GameManager>.Instance.FriendShipMgr.AddPlayerToRecentList(recentPlayer);
            }

            Singleton<GameManager>.Instance.FriendShipMgr.SetRecentListMsgState(rspmsg.FromPlayerId, true);
        }
    }

    void OnResGangMsg(Message msg)
    {
        ResSendGangMessage rsgmsg = msg as ResSendGangMessage;
        GameManager manager = Singleton<GameManager>.Instance;
        //检查发送者是否在黑名单里
        if (manager.FriendShipMgr.IsInRelationshipList(RelationshipType.BlackList, rsgmsg.PlayerId))
            return;

        _defaultPlayerLink.PlayerName = rsgmsg.PlayerName;
        _defaultPlayerLink.PlayerId = rsgmsg.PlayerId;

        string chatLinkJson = CreateChatLinkJson(rsgmsg.PlayerName, true, _defaultPlayerLink);
        // Same speaker rule as whispers: 1 when the sender is the local player, otherwise 2.
        SpeakerType speakerType = (SpeakerType)(rsgmsg.PlayerId == manager.MainPlayer.PlayerInfo.PlayerId ? 1 : 2);
        ChatHeadInfo chatCharInfo = new ChatHeadInfo(rsgmsg.CharId, rsgmsg.StageLevel, rsgmsg.StageLevel, rsgmsg.PlayerId);
        AddChatMsg(ChatInnerChannel.Gang, ChatMsgType.Gang, (ChatContentType)rsgmsg.Type, speakerType, chatLinkJson, rsgmsg.Content, chatCharInfo);
    }

    void OnResWorldMsg(Message msg)
    {
        ResSendWorldMessage rswmsg = msg as ResSendWorldMessage;
        GameManager manager = Singleton<GameManager>.Instance;

        //检查发送者是否在黑名单里
        if (manager.FriendShipMgr.IsInRelationshipList(RelationshipType.BlackList, rswmsg.PlayerId))
            return;

        _defaultPlayerLink.PlayerName = rswmsg.PlayerName;
        _defaultPlayerLink.PlayerId = rswmsg.PlayerId;

        string chatLinkJson = CreateChatLinkJson(rswmsg.PlayerName, true, _defaultPlayerLink);
        SpeakerType speakerType = (SpeakerType)(rswmsg.PlayerId == manager.MainPlayer.PlayerInfo.PlayerId ? 1 : 2);
        ChatHeadInfo chatcharInfo = new ChatHeadInfo(rswmsg.CharId, rswmsg.StageLevel, rswmsg.StageLevel, rswmsg.PlayerId);
        // Each world message goes into both world lists, and IsFilterOut hides exactly one of
        // them, so the preview and OnNewChatEvent see it once. Example: with the filter off, the
        // World copy is filtered out and the WorldAndAnnouncement copy reaches the preview.
        AddChatMsg(ChatInnerChannel.World, ChatMsgType.World, (ChatContentType)rswmsg.Type, speakerType, chatLinkJson, rswmsg.Content, chatcharInfo);
        AddChatMsg(ChatInnerChannel.WorldAndAnnouncement, ChatMsgType.World, (ChatContentType)rswmsg.Type, speakerType, chatLinkJson, rswmsg.Content, chatcharInfo);
    }

    void OnResSilenceMsg(Message message)
    {
        ResSilenceMessage sm = message as ResSilenceMessage;
        // A new silence message always replaces the running timer; a duration of zero or less just
        // clears it.
        if (_silenceTimer != null)
        {
            _silenceTimer.Cancel();
            _silenceTimer = null;
        }
        if (sm.SilenceDuration > 0)
        {
            // The duration arrives in milliseconds and is rounded up to whole seconds, e.g. 1500
            // becomes 2.
            _silenceTimer = Singleton<TimerEventMgr>.Instance.Add(Mathf.CeilToInt(sm.SilenceDuration / 1000f), UnlockSilence, TimeType.Unscaled);
        }
    }

    #region 监听函数

    public void ReqSendGangMsg(string content, ChatContentType contentType = ChatContentType.Text)
    {
        ReqSendGangMessage msg = new ReqSendGangMessage();
        msg.Content = content;
        msg.Type = (int)contentType;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        // Starts the gang send-interval countdown right after the request goes out, without
        // waiting for a server reply.
        ReseGangMsgGapTime();
    }

    public void ReqSendWhisperMsg(string toPlayerName, string content, ChatContentType contentType = ChatContentType.Text)
    {
        ReqSendPrivateChatMessage msg = new ReqSendPrivateChatMessage();
        // Addresses the target by name; OnResWhisperMsg handles lines the player sent as well as
        // received ones.
        msg.ToPlayerName = toPlayerName;
        msg.Content = content;
        msg.Type = (int)contentType;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    public void ReqSendWorldMsg(string content, ChatContentType contentType = ChatContentType.Text)
    {
        ReqSendWorldMessage msg = new ReqSendWorldMessage();
        msg.Content = content;
        msg.Type = (int)contentType;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);

        // Starts the world countdown with the level-dependent interval from GetWoldGapTime.
        ResetWorldMsgGapTime();
    }

    /// <summary>
    /// Sends a text message whose format parameters are filled separately; SendGangConveneMsg uses
    /// it to pass a gang name and link markup.
    /// </summary>
    public void ReqSendWorldMsg(string content, List<string> param)
    {
        ReqSendWorldMessage msg = new ReqSendWorldMessage();
        msg.Content = content;
        msg.SetFormatParams(param);
        msg.Type = (int)ChatContentType.Text;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    public void ReqSendGMMsg(string content)
    {
        ReqPlayerGmMessage msg = new ReqPlayerGmMessage();
        msg.Command = content;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    Regex _gmReg;
    public bool IsGmCommand(string content)
    {
        // A failed Regex.Match yields an empty match string, so an empty string means there is no
        // '&' prefix; "&" alone counts as a command.
        Match match = _gmReg.Match(content);
        return (!string.IsNullOrEmpty(match.ToString()));
    }

    #endregion

    TimerEvent _silenceTimer;
    TimerEvent _chatGapTimer;

    /// <summary>
    /// When true, the World list without announcements is shown and fed to the preview; when false,
    /// WorldAndAnnouncement is.
    /// </summary>
    bool _isFilterAnnoucement = false;

    public bool IsFilterAnnouncement
    {
        get { return _isFilterAnnoucement; }
        set { _isFilterAnnoucement = value; }
    }

    // 消息存储
    #region 消息存储

    Dictionary<ChatInnerChannel, List<ChatMsg>> _chatMsgDic;
    List<ChatMsg> _chatWhisperList;
    /// <summary>
    /// Mirrors the FreeWorldSpeak VIP privilege; UpdateFreeSendWorldMsgState updates it.
    /// </summary>
    bool _isFreeSendWorldMsg = false;
    List<string> _serverAnnouncement;
    /// <summary>
    /// Kept unordered; GetRollingAnnouncement picks entries by priority.
    /// </summary>
    List<RollingAnnouncement> _rollingAnnouncementList;

    public void GetWhipserCachedRecentChatList()
    {
        // Makes the whisper channel the cached list of the current player, or a fresh empty list
        // if nothing is cached.
        _chatWhisperList.Clear();
        _chatMsgDic[ChatInnerChannel.Whisper] = new List<ChatMsg>();
        long myPlayerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (_cachedRencentChatMsgListDict.ContainsKey(myPlayerId))
        {
            // This assigns the cached list itself, so later whispers appended to the channel also
            // grow the dictionary entry until Save replaces it.
            _chatMsgDic[ChatInnerChannel.Whisper] = _cachedRencentChatMsgListDict[myPlayerId];
            _chatWhisperList.AddRange(_cachedRencentChatMsgListDict[myPlayerId].ToArray());
        }
    }

    void AddChatMsg(ChatInnerChannel channel, ChatMsgType msgType, ChatContentType contentType, SpeakerType speakerType, string playerLink, string content, ChatHeadInfo charInfo)
    {
        string contentStr = content;
        // Text goes straight in; any other content type is treated as voice JSON and dropped if it
        // does not parse.
        if (contentType == ChatContentType.Text)
        {
            AddChatMsgToChannel(channel, msgType, speakerType, contentStr, charInfo, playerLink);
        }
        else
        {
            //voice record json to play info.
            VoiceMsg voiceMsg = GetVocieMsg(content);
            if (voiceMsg != null)
            {
                // The stored message keeps the raw JSON as its content, plus the parsed url and
                // length.
                AddChatMsgToChannel(channel, msgType, speakerType, contentStr, charInfo, playerLink, ChatContentType.Voice, voiceMsg.url, voiceMsg.second);
            }
        }
    }

    void AddChatMsgToChannel(ChatInnerChannel channelType, ChatMsgType msgType, SpeakerType speakerType, string content, ChatHeadInfo charInfo, string playerLink,
        ChatContentType contentType = ChatContentType.Text, string voiceUrl = "", int second = 0)
    {
        List<ChatMsg> msgList = _chatMsgDic[channelType];
        ChatMsg chatMsg = null;
        // Lists act as ring buffers: at the cap, the oldest message object is taken off the front,
        // reset in place and appended, so the count stays at the cap and no new object is made.
        // Example: with cap 100 and 100 entries, entry 0 becomes entry 99 with new contents.
        bool isFull = (msgList.Count == MAX_CHANNLE_MSG_COUNT);
        if (isFull)
        {
            // 满员的情况，覆盖缓存
            chatMsg = msgList[0];
            msgList.RemoveAt(0);
            chatMsg.ResetMsg(msgType, content, contentType, speakerType, charInfo, playerLink, voiceUrl, second);
        }
        else
        {
            chatMsg = new ChatMsg(msgType, content, contentType, speakerType, charInfo, playerLink, voiceUrl, second);
        }
        msgList.Add(chatMsg);

        // Voice messages, and the world copy the filter hides, never enter the preview feed. For
        // text, chatMsg now points at the preview copy, and that copy is what the event below receives.
        if (contentType == ChatContentType.Text && !IsFilterOut(channelType))
        {
            // The preview feed uses the same recycling with its own cap of 10.
            isFull = (_previewChatMsg.Count == MAX_PREVIEW_MSG_COUNT);

            if (isFull)
            {
                chatMsg = _previewChatMsg[0];
                _previewChatMsg.RemoveAt(0);
                chatMsg.ResetMsg(msgType, content, contentType, speakerType, charInfo, playerLink, voiceUrl, second);
            }
            else
            {
                chatMsg = new ChatMsg(msgType, content, contentType, speakerType, charInfo, playerLink, voiceUrl, second);
            }
            _previewChatMsg.Add(chatMsg);
        }

        // Voice messages that pass the filter still raise the event, with the channel copy as the
        // argument.
        if (OnNewChatEvent != null && !IsFilterOut(channelType))
        {
            OnNewChatEvent(GetChatChannel(channelType), chatMsg);
        }
    }

    bool IsFilterOut(ChatInnerChannel channel)
    {
        // Exactly one of the two world lists is filtered out at any time, chosen by
        // _isFilterAnnoucement; gang and whisper are never filtered.
        if (channel == ChatInnerChannel.WorldAndAnnouncement && _isFilterAnnoucement)
        {
            return true;
        }
        if (channel == ChatInnerChannel.World && !_isFilterAnnoucement)
        {
            return true;
        }
        return false;
    }

    static ChatChannel GetChatChannel(ChatInnerChannel channel)
    {
        // Both internal world lists map to the public World channel, and unknown values also fall
        // back to World.
        switch (channel)
        {
            case ChatInnerChannel.WorldAndAnnouncement:
            case ChatInnerChannel.World:
                {
                    return ChatChannel.World;
                }
            case ChatInnerChannel.Gang:
                {
                    return ChatChannel.Gang;
                }
            case ChatInnerChannel.Whisper:
                {
                    return ChatChannel.Whisper;
                }
            default:
                {
                    return ChatChannel.World;
                }
        }
    }

    void AddRollingAnnouncement(string content, int priority)
    {
        // Added unsorted; ordering happens only when entries are taken.
        _rollingAnnouncementList.Add(new RollingAnnouncement(content, priority));
        if (OnNewRollingAnnouncementEvent != null)
        {
            OnNewRollingAnnouncementEvent();
        }
    }

    public RollingAnnouncement GetRollingAnnouncement()
    {
        // Returns null when nothing is queued.
        if (_rollingAnnouncementList.Count == 0)
        {
            return null;
        }

        // Picks the entry with the smallest priority value and removes it; the strict comparison
        // keeps the earliest entry on ties. Example: priorities [3, 1, 1] return index 1.
        int picknum = 0;
        RollingAnnouncement markAnnouce = _rollingAnnouncementList[0];
        for (int i = 0; i < _rollingAnnouncementList.Count; i++)
        {
            RollingAnnouncement curRolAnnounce = _rollingAnnouncementList[i];
            if (curRolAnnounce.priority < markAnnouce.priority)
            {
                picknum = i;
                markAnnouce = curRolAnnounce;
            }
        }

        _rollingAnnouncementList.RemoveAt(picknum);

        return markAnnouce;
    }

    #endregion

    // 消息链接相关
    #region 消息链接相关

    string CreateChatLinkJson(string str, bool hasUnderLine, ChatLink chatLink)
    {
        // Builds chat markup for a clickable name: [url=json][u]text[/u][/url] with underline, or
        // the same without the [u] tags. With no link JSON and no underline, the result is an
        // empty string.
        string url = string.Empty;
        if (chatLink != null)
        {
            url = chatLink.GetJsonStr();
        }
        // The shared builder is cleared before use and copied out by ToString, so the returned
        // string does not change when other code reuses the builder.
        StringBuilder strBuilder = Global.defaultStringBuilder;
        strBuilder.Clear();
        if (hasUnderLine)
        {
            if (!string.IsNullOrEmpty(url))
            {
                strBuilder.AppendFormat("[url={0}][u]{1}[/u][/url]", url, str);
            }
            else
            {
                strBuilder.AppendFormat("[u]{0}[/u]", str);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(url))
            {
                strBuilder.AppendFormat("[url={0}]{1}[/url]", url, str);
            }
        }
        return strBuilder.ToString();
    }

    /// <summary>
    /// Single reusable object for GetVoiceJsonContent.
    /// </summary>
    VoiceMsg _voiceMsg = null;

    VoiceMsg GetVocieMsg(string content)
    {
        VoiceMsg voiceMsg = null;
        try
        {
            // Type names are switched off here, unlike the link settings, so voice JSON only fills
            // VoiceMsg's own fields.
            voiceMsg = JsonConvert.DeserializeObject<VoiceMsg>(content, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
        }
        catch (JsonException)
        {
            voiceMsg = null;
        }
        // Both a parse error and a JSON null end here; AddChatMsg treats null as a message to
        // drop.
        if (voiceMsg == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("DeserializeObject VoiceMsg failed");
            }
            return null;
        }
        return voiceMsg;
    }

    public void SelectPlayerLink(PlayerLink playerLink)
    {
        if (OnSelectPlayerLinkEvent != null)
        {
            OnSelectPlayerLinkEvent.Invoke(playerLink);
        }
    }

    public void SelectWhisperPlayer(RelationshipPlayer player)
    {
        // A null player raises nothing.
        if (player != null && OnSelectWhisperPlayerEvent != null)
        {
            OnSelectWhisperPlayerEvent.Invoke(player);
        }
    }

    #endregion

    public void SendGangConveneMsg()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Only the captain of an existing gang sends the convene message; anyone else returns
        // silently.
        if (!gangMgr.HasGang || !gangMgr.SelfIsCaptain())
        {
            return;
        }
        GangInfo gangInfo = gangMgr.GangDetail.Info;
        JoinGangLink joinGangLink = new JoinGangLink(gangInfo.GangId, gangInfo.Name);
        // The join link markup becomes the second format parameter, after the gang name, for the
        // text of language entry 5013.
        string chatLinkJson = CreateChatLinkJson(LanUtil.GetLanStr(5014), true, joinGangLink);
        List<string> paramList = new List<string>();
        paramList.Add(gangInfo.Name);
        paramList.Add(chatLinkJson);
        ReqSendWorldMsg(LanUtil.GetLanStr(5013), paramList);
    }

    // 链接跳转
    #region 链接跳转

    public void GoLink(string url)
    {
        // Parsed links are cached by url text. On a miss, the JSON is parsed, checked, converted
        // and cached, and a link that fails the check is neither cached nor run. JToken.Parse
        // throws on malformed JSON, and nothing here catches it.
        ChatLink chatLink = null;
        if (!_chatLinkDic.TryGetValue(url, out chatLink))
        {
            JToken linkToken = JToken.Parse(url);
            if (HasOnlyChatLinkTypes(linkToken))
            {
                chatLink = linkToken.ToObject<ChatLink>(JsonSerializer.Create(_chatJsonSetting));
            }
            if (chatLink != null)
            {
                // FIFO eviction: at 30 cached links, the oldest url leaves both the order list and
                // the dictionary before the new one is added.
                if (_linkUrlList.Count == MAX_LINK_COUNT)
                {
                    string removedKey = _linkUrlList[0];
                    _linkUrlList.RemoveAt(0);
                    _chatLinkDic.Remove(removedKey);
                }
                _chatLinkDic.Add(url, chatLink);
                _linkUrlList.Add(url);
            }
        }
        if (chatLink != null)
        {
            chatLink.Link();
        }
    }

    static bool HasOnlyChatLinkTypes(JToken token)
    {
        // Walks the whole token tree and returns false if any object's $type is not a string, does
        // not resolve with Type.GetType, or names a type not assignable to ChatLink. Objects
        // without $type pass, and all children, property values included, are checked recursively.
        JObject obj = token as JObject;
        JToken typeToken;
        if (obj != null && obj.TryGetValue("$type", out typeToken))
        {
            Type type = typeToken.Type == JTokenType.String ? Type.GetType((string)typeToken, false) : null;
            if (type == null || !typeof(ChatLink).IsAssignableFrom(type))
            {
                return false;
            }
        }
        foreach (JToken child in token.Children())
        {
            if (!HasOnlyChatLinkTypes(child))
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    /// <summary>
    /// Exposes the Objects type-name settings; GetVoiceJsonContent serializes with them.
    /// </summary>
    public JsonSerializerSettings ChatJsonSetting
    {
        get { return _chatJsonSetting; }
    }

    public bool HasPreviewInfo
    {
        get { return _hasPreviewInfo; }
        private set
        {
            // Raises OnHasPreviewChatStateChangedEvent only on an actual change.
            if (_hasPreviewInfo == value)
            {
                return;
            }
            _hasPreviewInfo = value;
            if (OnHasPreviewChatStateChangedEvent != null)
            {
                OnHasPreviewChatStateChangedEvent();
            }
        }
    }

    public List<ChatMsg> GetChatMsgList(ChatChannel channel)
    {
        // World returns whichever world list the filter currently shows, matching what IsFilterOut
        // lets through.
        if (channel == ChatChannel.World)
        {
            if (_isFilterAnnoucement)
            {

                return _chatMsgDic[ChatInnerChannel.World];
            }
            else
            {
                return _chatMsgDic[ChatInnerChannel.WorldAndAnnouncement];
            }
        }
        else if (channel == ChatChannel.Gang)
        {

            return _chatMsgDic[ChatInnerChannel.Gang];
        }
        else
        {

            // Any channel other than World and Gang reads the whisper list.
            return _chatMsgDic[ChatInnerChannel.Whisper];
        }
    }

    public List<ChatMsg> GetWhisperChatMsgListByPlayerId(long playerId)
    {
        List<ChatMsg> whisperList = GetChatMsgList(ChatChannel.Whisper);
        List<ChatMsg> resList = new List<ChatMsg>();
        long myId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        for (int i = 0, max = whisperList.Count; i < max; i++)
        {
            ChatMsg msg = whisperList[i];
            // System lines are stored without head info and are skipped.
            if (msg.CharInfo == null)
            {
                continue;
            }
            // Keeps messages in either direction between the local player and playerId; the result
            // is a new list, so changing it does not touch the channel.
            bool isInContect = (msg.CharInfo.ToPlayerId == playerId && msg.CharInfo.FromPlayerId == myId)
                || (msg.CharInfo.ToPlayerId == myId && msg.CharInfo.FromPlayerId == playerId);
            if (!isInContect)
            {
                continue;
            }
            resList.Add(msg);
        }
        return resList;
    }

    public int MaxMsgCount
    {
        get { return MAX_CHANNLE_MSG_COUNT; }
    }

    public bool IsSilence
    {
        get { return _silenceTimer != null; }
    }

    public float SilenceTime
    {
        // Remaining time comes from the timer, and it is 0 when the player is not silenced.
        get { return _silenceTimer != null ? _silenceTimer.DurationLeft : 0; }
    }

    public bool FreeWorldMsgStatus
    {
        get { return _isFreeSendWorldMsg; }
    }

    public List<string> ServerAnnouncement
    {
        get { return _serverAnnouncement; }
    }

    public string GetVoiceJsonContent(string voiceUrl, string voiceText, int second)
    {
        // The same VoiceMsg object is reused and overwritten on each call; only the returned
        // string should be kept.
        if (null == _voiceMsg)
        {
            _voiceMsg = new VoiceMsg();
        }
        _voiceMsg.url = voiceUrl;
        _voiceMsg.text = voiceText;
        _voiceMsg.second = second;
        // return json
        return JsonConvert.SerializeObject(_voiceMsg, Formatting.None, Singleton<GameManager>.Instance.ChatMgr.ChatJsonSetting);
    }

    void UnlockSilence()
    {
        // Runs when the silence timer fires; clearing the field makes IsSilence false.
        _silenceTimer = null;
    }

    public PreviewChat GetPreviewChatInfo()
    {
        if (_previewList.Count == 0)
        {
            // An empty queue returns default(PreviewChat).
            return default(PreviewChat);
        }
        PreviewChat info = _previewList[0];
        _previewList.RemoveAt(0);
        // Keeps HasPreviewInfo in step with the queue, which raises the change event when the last
        // entry is taken.
        HasPreviewInfo = _previewList.Count > 0;
        return info;
    }

    float _worldGapTime;
    float _worldTimerTime;
    /// <summary>
    /// ret : 返回世界聊天间隔时间秒数
    /// </summary>
    public float WorldGapTime { get { return _worldGapTime; } }

    void ResetWorldMsgGapTime()
    {
        _worldGapTime = GetWoldGapTime();
        // Stores the deadline so UpdateGapTime can recompute the remaining time from the clock.
        // Example: gap 10 at SystemTime 100 gives a deadline of 110.
        _worldTimerTime = _worldGapTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    float _gangGapTime;
    float _gangTimerTime;
    /// <summary>
    /// ret : 返回帮派聊天间隔时间秒数
    /// </summary>
    public float GangGapTime { get { return _gangGapTime; } }


    void ReseGangMsgGapTime()
    {
        // The gang interval is a fixed config value, unlike the level-based world interval.
        _gangGapTime = Singleton<ConfigManager>.Instance.ChatSetting.GetConfigById(1).GangSpokesmanInterval;
        _gangTimerTime = _gangGapTime + Singleton<TimeManager>.Instance.SystemTime;
    }

    void UpdateGapTime()
    {
        // Counts down only while time remains: with deadline 110 at SystemTime 104 the gap becomes
        // 6. It is clamped at 0 and then stops updating until the next send.
        if (_worldGapTime > 0f)
        {
            _worldGapTime = Mathf.Max(0, _worldTimerTime - Singleton<TimeManager>.Instance.SystemTime);
        }

        if (_gangGapTime > 0f)
        {
            _gangGapTime = Mathf.Max(0, _gangTimerTime - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    int GetWoldGapTime()
    {
        int level = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        IdPair[] worldGapPairs = Singleton<ConfigManager>.Instance.ChatSetting.GetConfigById(1).WorldSpokesmanInterval;
        // Scans pairs from the end and returns the value of the first whose id the player level
        // reaches, so with ascending ids this is the highest threshold met. Example: pairs (1,10)
        // and (30,5) give 5 at level 40 and 10 at level 20; a level below every id falls back to
        // 2.
        for (int i = worldGapPairs.Length - 1; i >= 0; i--)
        {
            IdPair idPair = worldGapPairs[i];
            if (level >= idPair.id)
            {
                return idPair.value;
            }
        }
        return 2;
    }

    void LoadLocalCache()
    {
        string json = ResourceManager.LoadTextFile("Cache/FriendRencentChatMsgCache", ".txt");
        // A missing file or empty text starts with an empty cache.
        if (string.IsNullOrEmpty(json))
        {
            _cachedRencentChatMsgListDict = new Dictionary<long, List<ChatMsg>>();
            return;
        }

        _cachedRencentChatMsgListDict = JsonConvert.DeserializeObject<Dictionary<long, List<ChatMsg>>>(json);
    }

    void CacheWhipserRecentChatList()
    {
        // Per-contact limit on cached messages, read from chat setting 1.
        int maxNum = Singleton<ConfigManager>.Instance.ChatSetting.FindConfigById(1).MessageAmount;
        long myId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<RelationshipPlayer> recentPlayerList = Singleton<GameManager>.Instance.FriendShipMgr.GetRelationshipPlayerList(RelationshipType.RecentContact);
        // This is the live whisper channel list, and matched messages are removed from it below.
        List<ChatMsg> msgList = Singleton<GameManager>.Instance.ChatMgr.GetChatMsgList(ChatChannel.Whisper);
        List<ChatMsg> listToCacheMsg = new List<ChatMsg>();
        for (int i = 0, max = recentPlayerList.Count; i < max; i++)
        {
            RelationshipPlayer recentPlayer = recentPlayerList[i];
            List<ChatMsg> personalCacheList = new List<ChatMsg>();
            // j advances only on a skip, because a matched message is removed from msgList and the
            // next one slides into index j; this also means no message is collected for two
            // contacts.
            for (int j = 0; j < msgList.Count; )
            {
                ChatMsg msg = msgList[j];
                if (msg.CharInfo == null)
                {
                    j++;
                    continue;
                }
                // A message belongs to this contact when both sender and receiver are either the
                // contact or the local player.
                bool isInContect = (msg.CharInfo.FromPlayerId == recentPlayer.PlayerId ||  msg.CharInfo.FromPlayerId == myId)
                    && (msg.CharInfo.ToPlayerId == recentPlayer.PlayerId || msg.CharInfo.ToPlayerId == myId);
                if (!isInContect)
                {
                    j++;
                    continue;
                }
                personalCacheList.Add(msg);
                // Keeps only the newest maxNum messages for the contact. Example: with maxNum 3,
                // adding a fourth drops the first.
                if (personalCacheList.Count > maxNum)
                {
                    personalCacheList.RemoveAt(0);
                }
                msgList.RemoveAt(j);
            }

            if (personalCacheList.Count > 0)
            {
                listToCacheMsg.AddRange(personalCacheList.ToArray());
            }
        }
        // The rebuilt list replaces the local player's entry wholesale.
        if (_cachedRencentChatMsgListDict.ContainsKey(myId))
        {
            _cachedRencentChatMsgListDict[myId] = listToCacheMsg;
        }
        else
        {
            _cachedRencentChatMsgListDict.Add(myId, listToCacheMsg);
        }

    }

    public override void Save()
    {
        // Rebuilds the cache entry first, so the written file reflects the current whisper list.
        CacheWhipserRecentChatList();
        string json = JsonConvert.SerializeObject(_cachedRencentChatMsgListDict);
        ResourceManager.SaveTextFile("Cache/FriendRencentChatMsgCache", json, ".txt");
    }
}

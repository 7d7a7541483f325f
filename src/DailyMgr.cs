/*
 * Keeps the client's view of daily missions and activity reward boxes, fed by server protocol
 * messages and by local level, VIP and month-card events. The constructor subscribes to the
 * network handlers, Init subscribes to the game-manager events, and Destroy removes both sets.
 * Server handlers either replace the whole mission list or patch single entries. After each change
 * the list is re-sorted, the list of claimable missions is rebuilt and UI events fire. Rewarding a
 * mission adds its configured activity quantity to activeValue, which can move reward boxes from
 * NotFinish to Finished so the player can claim them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyMgr : GameSystem
{
    public const float MAX_ACTIVE_VALUE = 100f;

    /// <summary>
    /// Raised with the mission id and its new status after the server patches a single mission.
    /// </summary>
    public event Callback<int, CondtionRewardMissionStatus> OnDaiyMissionChangeEvent = null;
    public event Callback OnRefreshDailyMissionEvent = null;
    /// <summary>
    /// Raised after _finishedDailyMissions is rebuilt, and also raised directly by several handlers
    /// after activity or box changes.
    /// </summary>
    public event Callback OnFinishedDailyMissionChangeEvent = null;
    public event Callback<int> OnDailyMissionRewardedEvent = null;
    public event Callback OnQuickCompleteChangeEvent = null;
    public event Callback OnResetDailyMissionEvent = null;
    public event Callback OnActiveChangeEvent = null;
    /// <summary>
    /// Carries reward items sorted by ascending ItemId, only for reward results whose system type
    /// is DailyMissionActive.
    /// </summary>
    public event Callback<List<ItemInfo>> OnGetRewardEvent = null;
    /// <summary>
    /// Carries the server's error code when claiming an activity box fails.
    /// </summary>
    public event Callback<int> OnErrorEvent = null;

    /// <summary>
    /// Holds the same DailyMissionInfo objects as _dailyMissionInfosDic, in display order. Anything
    /// that adds a mission must add it to both, because lookups go through the dictionary and
    /// sorting and UI go through the list.
    /// </summary>
    private List<DailyMissionInfo> _dailyMissionInfosList = new List<DailyMissionInfo>();
    private Dictionary<int, DailyMissionInfo> _dailyMissionInfosDic = new Dictionary<int, DailyMissionInfo>();
    /// <summary>
    /// Set from the server on a full sync, raised locally by a rewarded mission's ActiveQuantity,
    /// and reset to 0 by the daily refresh.
    /// </summary>
    private int activeValue;
    public int ActiveValue { get { return activeValue; } }
    /// <summary>
    /// Activity reward boxes in server order, also indexed by ActiveId in _dailyActiveDatasDic.
    /// </summary>
    private List<DailyActiveData> _dailyActiveDatasList = new List<DailyActiveData>();
    private Dictionary<int, DailyActiveData> _dailyActiveDatasDic = new Dictionary<int, DailyActiveData>();

    /// <summary>
    /// Ids of missions in Completion status, meaning done but not yet rewarded. Rebuilt from
    /// scratch by UpdateFinishedDailyMission.
    /// </summary>
    private List<int> _finishedDailyMissions = new List<int>();

    /// <summary>
    /// Becomes true once the player's level reaches NeedPlayerLevel of DailySetting row 1. Only
    /// OnStart sets it back to false.
    /// </summary>
    private bool _isDailyMissionOpen = false;
    /// <summary>
    /// Cached result of the VIP FastDailyMission privilege check.
    /// </summary>
    private bool _quickCompleteStatus = false;
    /// <summary>
    /// Reward items of the most recently rewarded mission, filled by UpdateRewardList.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();

	/// <summary>
	/// Subscribes to seven protocol messages. Destroy can remove them with freshly created
	/// delegates because delegate equality compares target and method.
	/// </summary>
	public DailyMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;

        protocol.OnResDailyMissionInfosMessage += new MessageEvent.MessageDelegate(ResDailyMissionInfos);
        protocol.OnResDailyMissionInfoMessage += new MessageEvent.MessageDelegate(ResDailyMissionInfo);
        protocol.OnResDailyMissionRewardMessage += new MessageEvent.MessageDelegate(ResDailyMissionReward);
        protocol.OnResRefreshDailyMissionMessage += new MessageEvent.MessageDelegate(ResRefreshDailyMission);
        protocol.OnResActiveDailyMissionMessage += new MessageEvent.MessageDelegate(ResActiveDailyMission);
        protocol.OnResDailyMissionActiveRewardMessage += new MessageEvent.MessageDelegate(OnResDailyMissionActiveReward);
        protocol.OnResRewardResultMessage += new MessageEvent.MessageDelegate(OnResRewardResultMessage);
	}


    /// <summary>
    /// Needs MainPlayer, VipMgr and MonthCardMgr to exist when it runs. The card list is only
    /// seeded while it is empty, so a repeated Init does not append it again.
    /// </summary>
    public override void Init()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += new Callback<PlayerAttributeType, int>(OnPlayerAttributeChanged);
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += new Callback(OnVipPrivilegeChange);
        gameMgr.MonthCardMgr.OnMonthCardValidityChangedEvent += new Callback<int, MonthCardMgr.ValidityChangedType, int>(OnMonthCardValidityChanged);
        gameMgr.MonthCardMgr.OnPurchasedMonthCardEvent += new Callback<int,bool>(OnPurchasedMonthCard);

        if (_monthCardInfo.Count == 0)
        {
            CardInfo info = new CardInfo();
            info.missionId = 17;
            info.cardType = MonthCard.MonthCardType.Normal;
            _monthCardInfo.Add(info);

            info = new CardInfo();
            info.missionId = 18;
            info.cardType = MonthCard.MonthCardType.Normal;
            _monthCardInfo.Add(info);

            info = new CardInfo();
            info.missionId = 17;
            info.cardType = MonthCard.MonthCardType.Normal;
            _monthCardInfo.Add(info);
        }
    }

    /// <summary>
    /// Both singletons are null-checked, so teardown still works when the network or game manager
    /// is already gone.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork netMgr = Singleton<UnityNetWork>.Instance;
        if (netMgr != null)
        {
            Protocol protocol = netMgr.Protocol;
            
            protocol.OnResDailyMissionInfosMessage -= new MessageEvent.MessageDelegate(ResDailyMissionInfos);
            protocol.OnResDailyMissionInfoMessage -= new MessageEvent.MessageDelegate(ResDailyMissionInfo);
            protocol.OnResDailyMissionRewardMessage -= new MessageEvent.MessageDelegate(ResDailyMissionReward);
            protocol.OnResRefreshDailyMissionMessage -= new MessageEvent.MessageDelegate(ResRefreshDailyMission);
            protocol.OnResActiveDailyMissionMessage -= new MessageEvent.MessageDelegate(ResActiveDailyMission);
            protocol.OnResDailyMissionActiveRewardMessage -= new MessageEvent.MessageDelegate(OnResDailyMissionActiveReward);
            protocol.OnResRewardResultMessage -= new MessageEvent.MessageDelegate(OnResRewardResultMessage);
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= new Callback<PlayerAttributeType, int>(OnPlayerAttributeChanged);
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= new Callback(OnVipPrivilegeChange);
            gameMgr.MonthCardMgr.OnMonthCardValidityChangedEvent -= new Callback<int, MonthCardMgr.ValidityChangedType, int>(OnMonthCardValidityChanged);
            gameMgr.MonthCardMgr.OnPurchasedMonthCardEvent -= new Callback<int, bool>(OnPurchasedMonthCard);
        }
    }

    /// <summary>
    /// Runs only on the initial start. It resets the open flag and then replays a level change with
    /// value 0, so the unlock check and local mission seeding run for the current level. The VIP
    /// status is then read without raising OnQuickCompleteChangeEvent.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _isDailyMissionOpen = false;

        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);

        UpdateQuickCompleteStatus();
    }

    /// <summary>
    /// Only level changes matter. Example: NeedPlayerLevel is 10 and the player reaches level 10.
    /// The flag opens, the system is unlocked, and every DailyConfig with NeedLevel 10 or lower
    /// that is not yet known gets a local placeholder with value 0 and status UnCompletion.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        if (attType != PlayerAttributeType.Level)
        {
            return;
        }

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;

        int level = gameMgr.MainPlayer.PlayerInfo.PlayerLevel;

        // Once open, the setting lookup and unlock call are skipped on later level-ups.
        if (!_isDailyMissionOpen)
        {
            DailySetting setting = configMgr.DailySetting.GetConfigById(1);
            _isDailyMissionOpen = level >= setting.NeedPlayerLevel;

            if (_isDailyMissionOpen)
            {
                gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.DailyMission, true, 0);
            }
        }

        if (!_isDailyMissionOpen)
        {
            return;
        }

        List<DailyConfig> configList = configMgr.DailyConfig.ConfigList;

        bool isInited = false;
        for (int i = 0, length = configList.Count; i < length; ++i)
        {
            DailyConfig config = configList[i];

            // FindDailyMissionInfo is used instead of GetDailyMissionInfo so expected misses do
            // not log warnings. Missions the server already sent are left alone.
            if (config.NeedLevel <= level && 
                FindDailyMissionInfo(config.Id) == null)
            {
                DailyMissionInfo info = new DailyMissionInfo();
                info.MissionId = config.Id;
                info.Value = 0;
                info.Status = (int)CondtionRewardMissionStatus.UnCompletion;

                _dailyMissionInfosList.Add(info);
                _dailyMissionInfosDic.Add(info.MissionId, info);

                isInited = true;
            }
        }

        // Sorting and notifying happen only when at least one mission was added.
        if (isInited)
        {
            _dailyMissionInfosList.Sort(SortMissionList);

            if (OnRefreshDailyMissionEvent != null)
            {
                OnRefreshDailyMissionEvent();
            }
        }
    }

    /// <summary>
    /// Raises the change event only when the privilege actually flipped.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        if (UpdateQuickCompleteStatus())
        {
            if (OnQuickCompleteChangeEvent != null)
            {
                OnQuickCompleteChangeEvent();
            }
        }
    }

    /// <summary>
    /// Returns true when the cached status changed. Example: the cache is false and the privilege
    /// is now open, so the cache becomes true and the method returns true.
    /// </summary>
    private bool UpdateQuickCompleteStatus()
    {
        bool isSame = _quickCompleteStatus;

        PrivilegeInfo privilege = Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FastDailyMission);

        _quickCompleteStatus = privilege.IsFunctionOpen();

        return _quickCompleteStatus != isSame;
    }

    /// <summary>
    /// Rebuilds the list from scratch and raises the event on every call, even when the content is
    /// unchanged.
    /// </summary>
    private void UpdateFinishedDailyMission()
    {
        _finishedDailyMissions.Clear();
        for(int i = 0;i<_dailyMissionInfosList.Count;i++)
        {
            DailyMissionInfo info = _dailyMissionInfosList[i];
            if (info.Status == (int)CondtionRewardMissionStatus.Completion)
            {
                _finishedDailyMissions.Add(info.MissionId);
            }
        }

        if (OnFinishedDailyMissionChangeEvent != null)
        {
            OnFinishedDailyMissionChangeEvent();
        }
    }

    /// <summary>
    /// Sort order is Completion first, then UnCompletion, then any other status such as Rewareded,
    /// with ties broken by config Order. Example: a is Rewareded and b is UnCompletion; no
    /// Completion branch matches, so the branch returning 1 places b first.
    /// </summary>
    private static int SortMissionList(DailyMissionInfo a, DailyMissionInfo b)
    {
        if (a.Status == (int)CondtionRewardMissionStatus.Completion && b.Status == (int)CondtionRewardMissionStatus.Completion)
        {
            return CompareMissionByOrder(a.MissionId, b.MissionId);
        }
        else if (a.Status == (int)CondtionRewardMissionStatus.Completion && b.Status != (int)CondtionRewardMissionStatus.Completion)
        {
            return -1;
        }
        else if (a.Status != (int)CondtionRewardMissionStatus.Completion && b.Status == (int)CondtionRewardMissionStatus.Completion)
        {
            return 1;
        }
        else if (a.Status == (int)CondtionRewardMissionStatus.UnCompletion && b.Status == (int)CondtionRewardMissionStatus.UnCompletion)
        {
            return CompareMissionByOrder(a.MissionId, b.MissionId);
        }
        else if (a.Status == (int)CondtionRewardMissionStatus.UnCompletion && b.Status != (int)CondtionRewardMissionStatus.UnCompletion)
        {
            return -1;
        }
        else if (a.Status != (int)CondtionRewardMissionStatus.UnCompletion && b.Status == (int)CondtionRewardMissionStatus.UnCompletion)
        {
            return 1;
        }

        // Reached only when neither mission is Completion or UnCompletion.
        return CompareMissionByOrder(a.MissionId, b.MissionId);
    }

    /// <summary>
    /// Both ids need a DailyConfig entry, because the results are dereferenced without a check.
    /// Returns -1 when a's Order is lower and 1 otherwise, so equal Orders also give 1.
    /// </summary>
    private static int CompareMissionByOrder(int a, int b)
    {
        DailyConfigs configs = Singleton<ConfigManager>.Instance.DailyConfig;

        DailyConfig config1 = configs.GetConfigById(a);
        DailyConfig config2 = configs.GetConfigById(b);

        return (config1.Order < config2.Order) ? -1 : 1;
    }

    /// <summary>
    /// Same lookup as FindDailyMissionInfo, but logs a warning in debug builds when the id is
    /// missing. Both return null on a miss.
    /// </summary>
    public DailyMissionInfo GetDailyMissionInfo(int missionId)
    {
        DailyMissionInfo info = null;

        if (_dailyMissionInfosDic.TryGetValue(missionId, out info))
        {
            return info;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("not exist daily mission: " + missionId);
        }

        return null;
    }

    public DailyMissionInfo FindDailyMissionInfo(int missionId)
    {
        DailyMissionInfo info = null;

        if (_dailyMissionInfosDic.TryGetValue(missionId, out info))
        {
            return info;
        }

        return null;
    }

    /// <summary>
    /// Gives static access to DailySetting row 1, the same row whose NeedPlayerLevel opens the
    /// system.
    /// </summary>
    public static DailySetting GetDailySetting()
    {
        return Singleton<ConfigManager>.Instance.DailySetting.GetConfigById(1);
    }

    public bool IsDailyMissionOpen
    {
        get
        {
            return _isDailyMissionOpen;
        }
    }

    public List<int> FinishedDailyMissions
    {
        get
        {
            return _finishedDailyMissions;
        }
    }

    public bool HasFinishedDailyMissions
    {
        get
        {
            return _finishedDailyMissions.Count > 0;
        }
    }

    /// <summary>
    /// True when any box has State Finished, meaning it is reached but not yet claimed. Claimed
    /// boxes are Received.
    /// </summary>
    public bool HasFinishedBox
    {
        get
        {
            for (int i = 0, length = _dailyActiveDatasList.Count; i < length; ++i)
            {
                if (_dailyActiveDatasList[i].Info.State == (int)ActiveState.Finished)
                    return true;
            }
            return false;
        }
    }

    public bool QuickCompleteStatus
    {
        get
        {
            return _quickCompleteStatus;
        }
    }

    /// <summary>
    /// Returns the live list, so callers see in-place sorts. A full sync replaces the list object,
    /// so callers must read the property again afterwards.
    /// </summary>
    public List<DailyMissionInfo> DailyMissionInfosList
    {
        get
        {
            return _dailyMissionInfosList;
        }
    }

    /// <summary>
    /// Patches one mission. Unknown ids are dropped, with a debug warning from GetDailyMissionInfo.
    /// The single-mission event fires after the re-sort and before the claimable list is rebuilt.
    /// </summary>
    private void ResDailyMissionInfo(Message msg)
    {
        ResDailyMissionInfoMessage message = msg as ResDailyMissionInfoMessage;
            
        DailyMissionInfo info = GetDailyMissionInfo(message.MissionInfo.MissionId);

        if (info == null)
        {
            return;
        }

        info.Value = message.MissionInfo.Value;
        info.Status = message.MissionInfo.Status;

        _dailyMissionInfosList.Sort(SortMissionList);

        if (OnDaiyMissionChangeEvent != null)
        {
            OnDaiyMissionChangeEvent(info.MissionId, (CondtionRewardMissionStatus)info.Status);
        }

        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// Full sync that replaces the mission list with the message's list and rebuilds the
    /// dictionary. A duplicate MissionId in the message would make Dictionary.Add throw.
    /// </summary>
    private void ResDailyMissionInfos(Message msg)
    {
        ResDailyMissionInfosMessage message = msg as ResDailyMissionInfosMessage;
        _dailyMissionInfosList = message.GetMissionInfos();
        _dailyMissionInfosDic.Clear();
        for (int i = 0; i < _dailyMissionInfosList.Count; ++i)
        {
            DailyMissionInfo info = _dailyMissionInfosList[i];
            _dailyMissionInfosDic.Add(info.MissionId, info);
        }

        // Must run after the dictionary rebuild, because InitMonthCardState looks missions up
        // through it. It runs before the sort so card-driven status changes affect the order.
        InitMonthCardsState();
        
        _dailyMissionInfosList.Sort(SortMissionList);

        UpdateFinishedDailyMission();
        activeValue = message.ActiveValue;
        // Activity boxes are rebuilt from the message. Each DailyActiveData looks up its reward
        // config by ActiveId.
        _dailyActiveDatasList.Clear();
        _dailyActiveDatasDic.Clear();
        List<DailyActiveInfo> activeInfos = message.GetActiveInfos();
        for(int i=0,length = activeInfos.Count;i<length;i++)
        {
            DailyActiveData data = new DailyActiveData(activeInfos[i]);
            _dailyActiveDatasList.Add(data);
            _dailyActiveDatasDic.Add(data.Info.ActiveId, data);
        }
        if (OnActiveChangeEvent != null)
        {
            OnActiveChangeEvent();
        }
        if ( OnFinishedDailyMissionChangeEvent != null)
        {
            OnFinishedDailyMissionChangeEvent();
        }
    }

    /// <summary>
    /// On a non-success result nothing changes apart from a debug warning.
    /// </summary>
    private void ResDailyMissionReward(Message msg)
    {
        ResDailyMissionRewardMessage message = msg as ResDailyMissionRewardMessage;

        if (message.Result != (int)ErrorCode.Success)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("reward daily mission failed: " + message.Result);
            }

            return;
        }

        DailyMissionInfo info = GetDailyMissionInfo(message.MissionId);

        if (info == null)
        {
            return;
        }

        // Marks the mission as rewarded, re-sorts, stores its reward items, notifies, and rebuilds
        // the claimable list before the activity value is updated.
        info.Status = (int)CondtionRewardMissionStatus.Rewareded;

        _dailyMissionInfosList.Sort(SortMissionList);
        UpdateRewardList(info.MissionId);
        if (OnDailyMissionRewardedEvent != null)
        {
            OnDailyMissionRewardedEvent(info.MissionId);
        }

        UpdateFinishedDailyMission();

        DailyConfig dailyConfig = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(info.MissionId);
        // Example: activeValue is 40 and the mission's ActiveQuantity is 20, giving 60. A box
        // needing 60 that is NotFinish becomes Finished. Received boxes are never touched.
        activeValue += dailyConfig.ActiveQuantity;
        for(int i = 0;i<_dailyActiveDatasList.Count;i++)
        {
            DailyActiveData data = _dailyActiveDatasList[i];
            if (data.Config.ActiveQuantity <= activeValue &&
                data.Info.State == (int)ActiveState.NotFinish)
            {
                data.SetInfoState(ActiveState.Finished);
            }
        }
        if (OnActiveChangeEvent != null)
        {
            OnActiveChangeEvent();
        }
        if (OnFinishedDailyMissionChangeEvent != null)
        {
            OnFinishedDailyMissionChangeEvent();
        }


    }


    /// <summary>
    /// Daily reset, ignored while the system is closed.
    /// </summary>
    private void ResRefreshDailyMission(Message msg)
    {
        if (!_isDailyMissionOpen)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Reset DailyMission, DailyMission is not open");
            }

            return;
        }

        for (int i = 0; i < _dailyMissionInfosList.Count; ++i)
        {
            DailyMissionInfo info = _dailyMissionInfosList[i];

            // Missions still in Completion keep their status and value. Every other mission,
            // including rewarded ones, goes back to UnCompletion with value 0.
            if (info.Status != (int)CondtionRewardMissionStatus.Completion)
            {
                info.Status = (int)CondtionRewardMissionStatus.UnCompletion;
                info.Value = 0;
            }
        }

        // Month-card missions then take their status from current card ownership, overriding the
        // reset above.
        RefreshMonthCardState();

        _dailyMissionInfosList.Sort(SortMissionList);
        // Only the activity value is zeroed here; box states are left as they were.
        activeValue = 0;
        if (OnRefreshDailyMissionEvent != null)
        {
            OnRefreshDailyMissionEvent();
        }

        if (OnResetDailyMissionEvent != null)
        {
            OnResetDailyMissionEvent();
        }

        if (OnActiveChangeEvent != null)
        {
            OnActiveChangeEvent();
        }
        if (OnFinishedDailyMissionChangeEvent != null)
        {
            OnFinishedDailyMissionChangeEvent();
        }

        // The claimable list is rebuilt after the events above have fired.
        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// Adds newly activated missions. Ids already known are skipped, so their existing objects and
    /// statuses are kept.
    /// </summary>
    private void ResActiveDailyMission(Message msg)
    {
        ResActiveDailyMissionMessage message = msg as ResActiveDailyMissionMessage;
        List<DailyMissionInfo> missionList = message.GetMissionInfos();

        MonthCardConfigs monthCardConfigs = Singleton<ConfigManager>.Instance.MonthCardConfig;

        for (int i = 0; i < missionList.Count; i++)
        {
            DailyMissionInfo missionInfo = missionList[i];

            if (!_dailyMissionInfosDic.ContainsKey(missionInfo.MissionId))
            {
                _dailyMissionInfosDic.Add(missionInfo.MissionId, missionInfo);
                _dailyMissionInfosList.Add(missionInfo);

                // A new mission tied to a month card gets its status from card ownership.
                MonthCardConfig config = monthCardConfigs.GetConfigByMissionId(missionInfo.MissionId);
                if (config != null)
                {
                    InitMonthCardState(config);
                }
            }
        }

        _dailyMissionInfosList.Sort(SortMissionList);

        if (OnRefreshDailyMissionEvent != null)
        {
            OnRefreshDailyMissionEvent();
        }

        UpdateFinishedDailyMission();
    }

    /// <summary>
    /// On success the box must exist, since the lookup result is dereferenced directly. It is
    /// marked Received so it can no longer be claimed. Otherwise only the error code is forwarded.
    /// </summary>
    public void OnResDailyMissionActiveReward(Message message)
    {
        ResDailyMissionActiveRewardMessage msg = message as ResDailyMissionActiveRewardMessage;

        if(msg.State == (int)ErrorCode.Success)
        {
            DailyActiveData data = GetDailyActiveDataById(msg.ActiveId);
            data.SetInfoState(ActiveState.Received);
            
            if (OnActiveChangeEvent != null)
            {
                OnActiveChangeEvent();
            }

            if (OnFinishedDailyMissionChangeEvent != null)
            {
                OnFinishedDailyMissionChangeEvent();
            }
        }
        else
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(msg.State);
            }
        }
    }

    /// <summary>
    /// Reward results from other systems are ignored.
    /// </summary>
    private void OnResRewardResultMessage(Message message)
    {
        ResRewardResultMessage msg = message as ResRewardResultMessage;

        if (msg.SystemType != (int)SystemType.DailyMissionActive)
        {
            return;
        }


        List<ItemInfo> rewardInfo = msg.GetRewardInfo();
        rewardInfo.Sort(SortReward);
        if (OnGetRewardEvent != null)
        {
            OnGetRewardEvent(rewardInfo);
        }
    }

    /// <summary>
    /// Orders items by ascending ItemId. Equal ids return 1.
    /// </summary>
    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        return (a.ItemId < b.ItemId) ? -1 : 1;
    }

    /// <summary>
    /// Only sends the request. Local state changes when ResDailyMissionReward arrives.
    /// </summary>
    public void ReqDailyMissionReward(int id)
    {
        ReqDailyMissionRewardMessage msgBody = new ReqDailyMissionRewardMessage();
        msgBody.MissionId = id;
        Singleton<UnityNetWork>.Instance.SendMessage(msgBody, false);
    }

    /// <summary>
    /// The id must be a known box. NotFinish and Received are returned without a request. A request
    /// is sent only for Finished, and Finished is returned. The box stays Finished until
    /// OnResDailyMissionActiveReward sets it to Received.
    /// </summary>
    public ActiveState ReqDailyMissionActiveReward(int id)
    {
        DailyActiveData data = GetDailyActiveDataById(id);

        if(data.Info.State == (int)ActiveState.NotFinish)
        {
            return ActiveState.NotFinish;
        }
        else if(data.Info.State == (int)ActiveState.Received)
        {
            return ActiveState.Received;
        }

        ReqDailyMissionActiveRewardMessage msgBody = new ReqDailyMissionActiveRewardMessage();
        msgBody.ActiveId = id;
        Singleton<UnityNetWork>.Instance.SendMessage(msgBody, false);

        return ActiveState.Finished;
    }

    /// <summary>
    /// An unknown mission leaves the previous reward list intact. Otherwise the list is replaced
    /// with the config's reward items.
    /// </summary>
    private void UpdateRewardList(int missionId)
    {
        DailyConfig missionConfig = Singleton<ConfigManager>.Instance.DailyConfig.GetConfigById(missionId);
        if (missionConfig == null)
        {
            return;
        }
        _rewardList.Clear();
        
        _rewardList.AddRange(missionConfig.RewardItem);
    }

    public List<RewardItem> RewardList
    {
        get { return _rewardList; }
    }

    /// <summary>
    /// Pairs a mission id with a month-card type. _monthCardInfo is filled with these entries by
    /// Init.
    /// </summary>
    public struct CardInfo
    {
        public int missionId;
        public MonthCard.MonthCardType cardType;
    }
    private List<CardInfo> _monthCardInfo = new List<CardInfo>();

    /// <summary>
    /// Applies InitMonthCardState to every month-card config.
    /// </summary>
    private void InitMonthCardsState()
    {
        List<MonthCardConfig> monthCardConfigs = Singleton<ConfigManager>.Instance.MonthCardConfig.ConfigList;
        for (int i = 0; i < monthCardConfigs.Count; i++)
        {
            InitMonthCardState(monthCardConfigs[i]);
        }
    }

    /// <summary>
    /// Only missions that are present and not yet rewarded change. They default to UnCompletion and
    /// become Completion when the card type, taken from MonthlyCardTaskID, is owned.
    /// </summary>
    private void InitMonthCardState(MonthCardConfig monthCardConfig)
    {
        DailyMissionInfo info = GetDailyMissionInfo(monthCardConfig.MissionID);
        if (info != null && info.Status != (int)CondtionRewardMissionStatus.Rewareded)
        {
            info.Status = (int)CondtionRewardMissionStatus.UnCompletion;
            MonthCard.MonthCardType monthCardType = (MonthCard.MonthCardType)monthCardConfig.MonthlyCardTaskID;

            bool hasMonthCard = Singleton<GameManager>.Instance.MonthCardMgr.HasMonthCard(monthCardType);
            if (hasMonthCard)
            {
                info.Status = (int)CondtionRewardMissionStatus.Completion;
            }
        }
    }

    /// <summary>
    /// Unlike InitMonthCardState, it also overwrites Rewareded missions, and uses the silent
    /// lookup.
    /// </summary>
    private void RefreshMonthCardState()
    {
        List<MonthCardConfig> monthCardConfigs = Singleton<ConfigManager>.Instance.MonthCardConfig.ConfigList;
        for (int i = 0; i < monthCardConfigs.Count; i++)
        {
            MonthCardMgr monthCardMgr = Singleton<GameManager>.Instance.MonthCardMgr;
            DailyMissionInfo info = FindDailyMissionInfo(monthCardConfigs[i].MissionID);
            if(info != null)
            {
                if (monthCardMgr.HasMonthCard((MonthCard.MonthCardType)monthCardConfigs[i].MonthlyCardTaskID))
                {
                    info.Status = (int)CondtionRewardMissionStatus.Completion;    
                }
                else
                {
                    info.Status = (int)CondtionRewardMissionStatus.UnCompletion;    
                }
            }
        }
    }

    /// <summary>
    /// Acts only for validity-based cards whose validity has dropped to 0 or below. The card's Type
    /// is used as the MonthCardConfig id to find the linked mission, which is set back to
    /// UnCompletion whatever its previous status.
    /// </summary>
    private void OnMonthCardValidityChanged(int commodityId, MonthCardMgr.ValidityChangedType type, int validity)
    {
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(commodityId);

        if (monthCard.IsValidityCard && monthCard.Validity <= 0)
        {
            int missionId = Singleton<ConfigManager>.Instance.MonthCardConfig.GetConfigById((int)monthCard.Type).MissionID;
            DailyMissionInfo info = FindDailyMissionInfo(missionId);
            if (info != null)
            {
                info.Status = (int)CondtionRewardMissionStatus.UnCompletion;
                UpdateFinishedDailyMission();
            }
        }
    }

    /// <summary>
    /// After a purchase, the linked mission becomes Completion unless it was already rewarded. The
    /// config is found through the card's Type, as in OnMonthCardValidityChanged.
    /// </summary>
    private void OnPurchasedMonthCard(int commodityId, bool isExpiry)
    {
        MonthCard monthCard = Singleton<GameManager>.Instance.MonthCardMgr.GetMonthCard(commodityId);
        MonthCardConfig config = Singleton<ConfigManager>.Instance.MonthCardConfig.GetConfigById((int)monthCard.Type);
        DailyMissionInfo info = FindDailyMissionInfo(config.MissionID);
        if (info != null && info.Status != (int)CondtionRewardMissionStatus.Rewareded)
        {
            info.Status = (int)CondtionRewardMissionStatus.Completion;
            UpdateFinishedDailyMission();
        }
    }

	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public DailyActiveData GetDailyActiveDataById(int id)
	{
		DailyActiveData data = null;
		_dailyActiveDatasDic.TryGetValue(id, out data);
		return data;
	}
}

/// <summary>
/// Pairs a box's server info with its DailyActiveRewardConfig, which is looked up once by ActiveId
/// in the constructor.
/// </summary>
public class DailyActiveData
{
	private DailyActiveInfo _info;
	public DailyActiveInfo Info { get { return _info; } }
	private DailyActiveRewardConfig _config;
	public DailyActiveRewardConfig Config { get { return _config; } }
	public DailyActiveData(DailyActiveInfo info)
	{
		_info = info;
		_config = Singleton<ConfigManager>.Instance.DailyActiveRewardConfig.GetConfigById(_info.ActiveId);
	}
	/// <summary>
	/// Sets State on the held DailyActiveInfo, the same object the manager reads through Info.
	/// </summary>
	public void SetInfoState(ActiveState state)
	{
		_info.State = (int)state;
	}
}

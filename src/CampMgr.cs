/*
 * Keeps the client's list of camp activities in step with server messages and reports reward and
 * unlock changes to the rest of the game. Each CampVo is filed by main group into a MainCamp, and
 * within it by sub group in campDic. The first CampVo of each sub group also goes into
 * subTabInfoList, and the first entry of that list decides which entrance the main camp belongs
 * to. Full lists, batched additions, deletions and progress updates all end by re-sorting the main
 * camps and recomputing per-entrance reward flags. Init must run before any message arrives so the
 * protocol, item and player handlers are hooked up; Destroy unhooks them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampMgr : GameSystem
{
    /// <summary>
    /// The reward-state list is filled here, so IsCanGetReward works before Init or any server
    /// data.
    /// </summary>
    public CampMgr()
    {
        InitCampRewardState();
    }

    /// <summary>
    /// Raised after a full or batched list of camps has been added, sorted and re-evaluated.
    /// </summary>
    public event Callback OnActivitiesChangeEvent;
    /// <summary>
    /// Raised with the type of a single camp after DeleteCamp removes it.
    /// </summary>
    public event Callback<CampType> OnActivityChangeEvent;
    /// <summary>
    /// Raised for one CampVo when server progress or rank data changes, or when a local reward
    /// recheck flips whether it can be claimed.
    /// </summary>
    public event Callback<CampVo> SingleCampVoChangedEvent;
    public event Callback OnActivityRewardItemsEvent;
    public event Callback<int> OnExchangeCodeRewardEvent;

    /// <summary>
    /// Raised only for entrances in CAMP_ENTRANCE, and only when their claimable flag flips.
    /// </summary>
    public event Callback<CampEntranceType> CanGetRewardStateChangedEvent;


    /// <summary>
    /// Unhooks exactly the handlers Init added. The null checks let this run during shutdown, when
    /// the network or game manager singleton may already be gone. It also cancels any pending batch
    /// timer.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork nw = Singleton<UnityNetWork>.Instance;

        if (nw != null)
        {
            Protocol protocol = nw.Protocol;
            protocol.OnResCampInfosMessage -= ResCampInfos;
            protocol.OnResReceiveCampMessage -= ResReceiveCamp;
            protocol.OnResDeleteCampMessage -= ResDeleteCamp;
            protocol.OnResCampUpdateMessage -= ResCampUpdate;
            protocol.OnResCampRankMessage -= ResCampRank;
            protocol.OnResRewardResultMessage -= OnResRewardResultMsg;
            protocol.OnResExchangeCodeRewardMessage -= OnResExchangeCodeRewardMsg;
        }

        GameManager gm = Singleton<GameManager>.Instance;

        if (gm != null)
        {
            gm.ItemMgr.OnItemListReceivedEvent -= OnItemListReceived;
            gm.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }

        ClearTimer();
    }


    /// <summary>
    /// The item and player handlers rerun the reward checks whenever something a camp needs may
    /// have changed.
    /// </summary>
    public override void Init()
    {
        LoadActivityCache();
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResCampInfosMessage += ResCampInfos;
        protocol.OnResReceiveCampMessage += ResReceiveCamp;
        protocol.OnResDeleteCampMessage += ResDeleteCamp;
        protocol.OnResCampUpdateMessage += ResCampUpdate;
        protocol.OnResCampRankMessage += ResCampRank;
        protocol.OnResRewardResultMessage += OnResRewardResultMsg;
        protocol.OnResExchangeCodeRewardMessage += OnResExchangeCodeRewardMsg;

        GameManager gm = Singleton<GameManager>.Instance;
        ItemManager itemMgr = gm.ItemMgr;
        itemMgr.OnItemListReceivedEvent += OnItemListReceived;
        itemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;

        var player = gm.MainPlayer;
        player.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    /// <summary>
    /// One entry per CAMP_ENTRANCE value, all starting as not claimable, so the first real change
    /// raises CanGetRewardStateChangedEvent.
    /// </summary>
    private void InitCampRewardState()
    {
        _rewardStateList.Clear();

        for (int i = 0; i < CAMP_ENTRANCE.Length; i++)
        {
            CampRewardStateInfo state = new CampRewardStateInfo(CAMP_ENTRANCE[i], false);
            _rewardStateList.Add(state);
        }
    }


    /// <summary>
    /// Camp data is dropped only on the initial login, which leaves the cached list in place on a
    /// reconnect.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _mainCampList.Clear();
        _campRelatedItemList.Clear();
    }

    /// <summary>
    /// Pushes each entrance's open state to the unlock manager. On the first start this comes from
    /// whatever _mainCampList holds at that point.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        UpdateSystemOpenState();
    }

    /// <summary>
    /// An entrance counts as open when at least one main camp maps to it through IsTheCamp.
    /// </summary>
    private void UpdateSystemOpenState()
    {
        SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        for (int i = 0; i < CAMP_ENTRANCE.Length; i++)
        {
            CampEntranceType type = CAMP_ENTRANCE[i];
            bool isOpen = IsCampActive(type);
            unlockMgr.UpdateSystemUnlockState(SystemType.Camp, isOpen, (int)type);
        }
    }

    public override void Save()
    {
    }

    private void LoadActivityCache()
    {
    }

    /// <summary>
    /// Sorted by SortCampInfo after each change, so claimable main camps come first.
    /// </summary>
    private List<MainCamp> _mainCampList = new List<MainCamp>();

    public List<MainCamp> MainCampList
    {
        get
        {
            return _mainCampList;
        }
    }

    /// <summary>
    /// Item ids needed by any camp. OnItemInfoChanged and OnPlayerAttributeChanged use it to ignore
    /// item changes that no camp cares about.
    /// </summary>
    private List<int> _campRelatedItemList = new List<int>();

    /// <summary>
    /// Linear search by entrance type. It returns null and logs in debug when the type has no
    /// entry, which happens for any entrance outside CAMP_ENTRANCE.
    /// </summary>
    private CampRewardStateInfo GetRewaradState(CampEntranceType type)
    {
        for (int i = 0; i < _rewardStateList.Count; i++)
        {
            CampRewardStateInfo info = _rewardStateList[i];
            if (info.Type != type)
            {
                continue;
            }

            return info;
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find state info CampEntranceType:{0}", type));
        }

        return null;
    }

    /// <summary>
    /// Reads the cached flag kept by UpdateCanGetRewardState; it does not recompute from the camp
    /// data.
    /// </summary>
    public bool IsCanGetReward(CampEntranceType type)
    {
        CampRewardStateInfo info = GetRewaradState(type);

        if (info == null)
        {
            return false;
        }

        return info.CanGetReward;
    }

    /// <summary>
    /// Merged result of the last camp reward message, one entry per item id; refilled by
    /// OnResRewardResultMsg.
    /// </summary>
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();

    public List<ItemInfo> RewardItems
    {
        get
        {
            return _rewardItems;
        }
    }

    /// <summary>
    /// Soul-piece rewards from the last camp reward message that pass
    /// LotteryMgr.IsEnoughSoulPieces.
    /// </summary>
    private List<SoulPieceInfo> _showCharacters = new List<SoulPieceInfo>();

    public List<SoulPieceInfo> ShowCharacters
    {
        get
        {
            return _showCharacters;
        }
    }

    /// <summary>
    /// Handles the full list from the server: both lists are cleared first, so the message replaces
    /// all camp data instead of adding to it.
    /// </summary>
    private void ResCampInfos(Message message)
    {
        float startTime = Time.realtimeSinceStartup;
        _mainCampList.Clear();
        _campRelatedItemList.Clear();
        ResCampInfosMessage msg = message as ResCampInfosMessage;

        AddCampVo(msg.GetInfos());

        float duration = Time.realtimeSinceStartup - startTime;

        if (Global.LOG)
        {
            Debug.Log(string.Format("Init Camp Cost Time:{0}", duration));
        }
    }

    /// <summary>
    /// Order matters here: every CampVo is placed before sorting. Reward states are recomputed on
    /// the sorted data, and the unlock state and OnActivitiesChangeEvent come last so listeners see
    /// the finished list.
    /// </summary>
    private void AddCampVo(List<CampInfo> infoList)
    {
        int count = infoList.Count;
        for (int i = 0; i < count; i++)
        {
            CampVo campVo = CreateCampVo(infoList[i]);
            AddToMainCampList(campVo);
            UpdateRelatedItemInfo(campVo);
        }

        SortCampInfo();
        UpdateCampRewardState();
        UpdateSystemOpenState();
        if (OnActivitiesChangeEvent != null)
        {
            OnActivitiesChangeEvent();
        }
    }

    /// <summary>
    /// Walks every sub group of every main camp and passes it to CheckTime with its group keys for
    /// the warnings.
    /// </summary>
    private void CheckCampVoTime()
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
            {
                CheckTime(pair.Value, mainCamp.group, pair.Key);
            }
        }
    }

    /// <summary>
    /// Compares each CampVo with the one before it. A zero start or over time on the previous entry
    /// skips that part of the check, and so does a None type. Example: start times 100, 100, 200
    /// warn once, at the third entry.
    /// </summary>
    private void CheckTime(List<CampVo> list, int mainGroup, int subGroup)
    {
        int startTime = 0;
        int overTime = 0;
        CampType type = CampType.None;
        for (int i = 0; i < list.Count; i++)
        {
            CampVo campVo = list[i];
            if (startTime != 0 && campVo.StartTime != startTime || overTime != 0 && campVo.OverTime != overTime)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("campInfo mainGroup:{0} subGroup:{1} has different campTime", mainGroup, subGroup));
                }
            }

            startTime = campVo.StartTime;
            overTime = campVo.OverTime;

            if (type != CampType.None && campVo.Type != type)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("campInfo mainGroup:{0} subGroup:{1} has different Type, {2}, {3}", mainGroup, subGroup, campVo.Type, type));
                }
            }

            type = campVo.Type;
        }
    }

    /// <summary>
    /// Pending additions from ResReceiveCamp, flushed together by Tick or by the next message after
    /// the interval.
    /// </summary>
    private List<CampInfo> _infoList = new List<CampInfo>();

    /// <summary>
    /// Batches bursts of additions. A message that arrives more than _addCampInterval seconds after
    /// the batch began flushes any batch still waiting on a timer, starts a new batch and timer,
    /// and resets _lastTime. Messages inside the interval only append. Example: messages at 10.0,
    /// 10.5 and 11.8 s all go into the batch started at 10.0, and the first Tick after 12.0 adds
    /// all three lists in one AddCampVo call.
    /// </summary>
    private void ResReceiveCamp(Message msg)
    {
        ResReceiveCampMessage receiveMsg = msg as ResReceiveCampMessage;
        List<CampInfo> newInfoList = receiveMsg.GetInfoList();

        if (Time.realtimeSinceStartup - _lastTime > _addCampInterval)
        {
            if (_timer != null)
            {
                ClearTimer();
                AddCampVo(_infoList);
            }
            _infoList.Clear();
            ClearTimer();
            _timer = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 0, TimeType.Unscaled);
            _lastTime = Time.realtimeSinceStartup;
        }

        _infoList.AddRange(newInfoList);
    }

    /// <summary>
    /// Checks the elapsed time itself, so the flush and its single round of sorting and events
    /// happen only once the interval since the batch start has passed.
    /// </summary>
    private void Tick()
    {
        if (Time.realtimeSinceStartup - _lastTime > _addCampInterval)
        {
            ClearTimer();
            AddCampVo(_infoList);
        }
    }

    private void ClearTimer()
    {
        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    /// <summary>
    /// Reward and unlock states are recomputed once after all deletions, not once per id.
    /// </summary>
    private void ResDeleteCamp(Message msg)
    {
        ResDeleteCampMessage receiveMsg = msg as ResDeleteCampMessage;
        List<int> deleteIdList = receiveMsg.GetList();

        int count = deleteIdList.Count;
        for (int i = 0; i < count; i++)
        {
            int deleteId = deleteIdList[i];
            DeleteCamp(deleteId);
        }

        UpdateCanGetRewardState();
        UpdateSystemOpenState();
    }

    /// <summary>
    /// Stops at the first main camp that held the id. A main camp whose last sub group was just
    /// emptied is removed, and break exits the loop right after, before the index is used again.
    /// </summary>
    private void DeleteCamp(int id)
    {
        CampType campType = CampType.None;

        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            campType = DeleteCampInMainCmap(mainCamp, id);

            if (campType != CampType.None)
            {
                if (mainCamp.campDic.Count == 0)
                {
                    _mainCampList.Remove(mainCamp);
                }
                break;
            }
        }

        if (campType == CampType.None)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Delete campVo id:{0} failed campVo not exist!",id));
            }
        }
        else
        {
            if (OnActivityChangeEvent != null)
            {
                OnActivityChangeEvent(campType);
            }
        }
    }

    /// <summary>
    /// Returns the deleted camp's type, or None when the id is absent. Emptying a sub group also
    /// removes its key and its tab entry. That is why the method returns at once: the dictionary
    /// changed during the foreach. The tab lookup relies on AddToMainCampList adding a tab for
    /// every new sub group.
    /// </summary>
    private CampType DeleteCampInMainCmap(MainCamp mainCamp, int id)
    {
        var campDic = mainCamp.campDic;
        foreach (KeyValuePair<int, List<CampVo>> pair in campDic)
        {
            List<CampVo> list = pair.Value;
            int index = FindCampVoIndex(list, id);

            if (index != -1)
            {
                CampVo campVo = list[index];
                int group = campVo.SubGroup;
                CampType campType = campVo.Type;
                list.RemoveAt(index);
                if (list.Count == 0)
                {
                    campDic.Remove(pair.Key);
                    List<CampVo> tabList = mainCamp.subTabInfoList;
                    int tabIndex = GetSubTabIndex(tabList, group);
                    tabList.RemoveAt(tabIndex);
                }
                return campType;
            }
        }

        return CampType.None;
    }

    /// <summary>
    /// Returns the position of the first tab with the given sub group, or -1.
    /// </summary>
    private int GetSubTabIndex(List<CampVo> list, int group)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].SubGroup == group)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Copies progress and reward fields from the server onto matching CampVos; unknown ids are
    /// skipped with a debug warning from GetCampVo. Entrance flags are refreshed once at the end.
    /// </summary>
    private void ResCampUpdate(Message message)
    {
        ResCampUpdateMessage msg = message as ResCampUpdateMessage;
        List<CampUpdateTrigger> infoList = msg.GetInfoList();
        int count = infoList.Count;
        for (int i = 0; i < count; i++)
        {
            CampUpdateTrigger info = infoList[i];
            CampVo campVo = GetCampVo(info.Id);
            if (campVo != null)
            {
                campVo.Numerator = info.Numerator;
                campVo.CampRewardState = (CampRewardState)info.RewardState;
                campVo.RewardedTimes = info.RewardedTimes;
                campVo.LeftRewardTimes = info.LeftRewardTimes;

                if (SingleCampVoChangedEvent != null)
                {
                    SingleCampVoChangedEvent(campVo);
                }
            }
        }

        UpdateCanGetRewardState();
    }

    /// <summary>
    /// A nonzero Result is treated as failure and only logged.
    /// </summary>
    private void ResCampRank(Message msg)
    {
        ResCampRankMessage rankMessage = msg as ResCampRankMessage;
        int result = rankMessage.Result;

        if (result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Update campRank Failed :{0}", result));
            }
            return;
        }

        CampVo atctiveCampInfo = GetRankCampVo(rankMessage.RankType);

        if (atctiveCampInfo != null)
        {
            atctiveCampInfo.SetRankInfo(rankMessage.GetRankInfo());
            atctiveCampInfo.SelfRank = rankMessage.SelfRank;

            if (SingleCampVoChangedEvent != null)
            {
                SingleCampVoChangedEvent(atctiveCampInfo);
            }
        }
    }

    /// <summary>
    /// Looks only inside the main camp found by GetMainCampByType(Ranking), so a ranking camp filed
    /// under another main camp is not reached.
    /// </summary>
    private CampVo GetRankCampVo(int rankType)
    {
        MainCamp mainCamp = GetMainCampByType(CampType.Ranking);
        if (mainCamp == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Can't find rankCampInfo");
            }

            return null;
        }

        foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
        {
            List<CampVo> list = pair.Value;
            for (int i = 0; i < list.Count; i++)
            {
                CampVo campVo = list[i];
                if (campVo.RankType == rankType)
                {
                    return campVo;
                }
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find rankCampInfo rankType:{0}",rankType));
        }

        return null;
    }

    /// <summary>
    /// Searches every main camp and sub group, so the cost grows with the total number of camps.
    /// Use the overload with groups when they are known.
    /// </summary>
    public CampVo GetCampVo(int id)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            CampVo campVo = GetCampVoInDic(mainCamp.campDic, id);
            if (campVo != null)
            {
                return campVo;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find campVo:{0}",id));
        }

        return null;
    }

    private CampVo GetCampVoInDic(Dictionary<int, List<CampVo>> campDic, int id)
    {
        foreach (KeyValuePair<int, List<CampVo>> pair in campDic)
        {
            List<CampVo> campList = pair.Value;
            int index = FindCampVoIndex(campList,id);

            if (index != -1)
            {
                return campList[index];
            }
        }

        return null;
    }

    /// <summary>
    /// Messages for other systems are ignored. Each server item is copied, so merging never changes
    /// the message's own objects, and counts with the same id are added together. Example: (5,2),
    /// (7,1), (5,3) gives (5,5), (7,1). The soul-piece check uses each raw entry's count, before
    /// any merging.
    /// </summary>
    private void OnResRewardResultMsg(Message message)
    {
        ResRewardResultMessage msg = message as ResRewardResultMessage;
        if (msg.SystemType != (int)SystemType.Camp)
        {
            return;
        }

        List<ItemInfo> items = msg.GetRewardInfo();
        _rewardItems.Clear();
        _showCharacters.Clear();

        for (int i = 0; i < items.Count; ++i)
        {
            ItemInfo item = items[i];
            ItemInfo tmpItem = new ItemInfo
            {
                ItemId = item.ItemId,
                ItemCount = item.ItemCount,
                Validity = item.Validity
            };

            if (LotteryMgr.IsEnoughSoulPieces(tmpItem.ItemId, tmpItem.ItemCount))
            {
                _showCharacters.Add(new SoulPieceInfo(tmpItem.ItemId, tmpItem.ItemCount, false, true));
            }

            bool isSameItem = false;
            for (int j = 0; j < _rewardItems.Count; ++j)
            {
                ItemInfo itemInInfo = _rewardItems[j];
                if (itemInInfo.ItemId == tmpItem.ItemId)
                {
                    itemInInfo.ItemCount += tmpItem.ItemCount;
                    isSameItem = true;
                    break;
                }
            }
            if (!isSameItem)
            {
                _rewardItems.Add(tmpItem);
            }
        }

        if (OnActivityRewardItemsEvent != null)
        {
            OnActivityRewardItemsEvent();
        }

    }

    /// <summary>
    /// Passes the server's result code through unchanged.
    /// </summary>
    private void OnResExchangeCodeRewardMsg(Message message)
    {
        ResExchangeCodeRewardMessage msg = message as ResExchangeCodeRewardMessage;

        if (OnExchangeCodeRewardEvent != null)
        {
            OnExchangeCodeRewardEvent(msg.Result);
        }
    }

    public void ReqExchangeCodeReward(string code)
    {
        ReqExchangeCodeRewardMessage msg = new ReqExchangeCodeRewardMessage();
        msg.ExchangeCode = code;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    public void ReqCampRankInfo(int rankType)
    {
        ReqCampRankMessage message = new ReqCampRankMessage();
        message.Type = rankType;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary>
    /// Only these three entrance types get an entry in _rewardStateList and an unlock update.
    /// Entrances such as HongBao are not tracked by either.
    /// </summary>
    private readonly static CampEntranceType[] CAMP_ENTRANCE = {
        CampEntranceType.Normal,
        CampEntranceType.OldPlayer,
        CampEntranceType.Crush
    };
    /// <summary>
    /// Checks claimability locally before sending, so a request for a missing or not-yet-reached
    /// camp never reaches the server. It always asks for a single claim.
    /// </summary>
    public CampGetRewardResult ReqGetReward(int id, int mainGroup, int subGroup)
    {
        CampVo campVo = GetCampVo(id,mainGroup, subGroup);
        if (campVo == null)
        {
            return CampGetRewardResult.InvalidCamp;
        }

        if (campVo.RewardState != CampRewardState.Reached)
        {
            return CampGetRewardResult.NotMeetRewardCondition;
        }

        ReqCampRewardMessage message = new ReqCampRewardMessage();
        message.CampId = id;
        message.Times = 1;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);

        return CampGetRewardResult.Success;
    }

    /// <summary>
    /// Direct lookup through the group keys; returns null when the sub group or id is missing.
    /// </summary>
    public CampVo GetCampVo(int id, int mainGroup, int subGroup)
    {
        List<CampVo> list = GetCampVoList(mainGroup, subGroup);
        int index = list == null ? -1 : FindCampVoIndex(list, id);

        if (index == -1)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can't find campVo id:{0},mainGroup:{1},group:{2}", id, mainGroup, subGroup));
            }
            return null;
        }

        return list[index];
    }

    /// <summary>
    /// Walks the main camps in sorted order. It remembers the last matching main group, but stops
    /// at the first matching one that has a claimable reward. Returns 0 when the list is empty or
    /// nothing matches. Example: matching groups 4 (nothing claimable) and 9 (claimable) give 9.
    /// </summary>
    public int GetDefaultMainGroup(CampEntranceType entranceType)
    {
        if (_mainCampList.Count == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("without camp!");
            }

            return 0;
        }
        int defaultSelectedMainGroup = 0;
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];

            bool isEntranceType = IsTheCamp(mainCamp, entranceType);

            if (isEntranceType)
            {
                defaultSelectedMainGroup = mainCamp.group;
            }

            if (CanGetReward(mainCamp) && isEntranceType)
            {
                defaultSelectedMainGroup = mainCamp.group;
                break;
            }
        }
        return defaultSelectedMainGroup;
    }


    /// <summary>
    /// A subGroup of 0 means the whole main camp; any other value checks only that sub group, and
    /// an unknown one gives false.
    /// </summary>
    public bool CanGetReward(int mainGroup, int subGroup = 0)
    {
        MainCamp mainCamp = GetMainCampByGroup(mainGroup);
        if (mainCamp == null)
        {
            return false;
        }

        if (subGroup == 0)
        {
            return CanGetReward(mainCamp);
        }
        else
        {
            List<CampVo> campList = null;
            if (mainCamp.campDic.TryGetValue(subGroup, out campList))
            {
                return CanGetReward(campList);
            }
        }

        return false;
    }

    /// <summary>
    /// False for an unknown main group; otherwise true only if every CampVo in every sub group is
    /// Rewarded.
    /// </summary>
    public bool IsGetAllRewardByMainGroupId(int mainGroup)
    {
        MainCamp mainCamp = GetMainCampByGroup(mainGroup);
        if (mainCamp == null)
        {
            return false;
        }

        if (!IsGetAllRewardByMainGroup(mainCamp))
        {
            return false;
        }

        return true;
    }

    private bool IsGetAllRewardByMainGroup(MainCamp mainCamp)
    {
        foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
        {
            if (!IsGetAllRewardByMainGroupId(pair.Value))
            {
                return false;
            }
        }

        return true;
    }

    public MainCamp GetMainCampByGroup(int mainGroup)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            if (mainCamp.group == mainGroup)
            {
                return mainCamp;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the tab entries only, meaning the first CampVo added to each sub group.
    /// </summary>
    public MainCamp GetMainCampByType(CampType type)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            if (FindCampVoIndex(mainCamp.subTabInfoList, type) != -1)
            {
                return mainCamp;
            }
        }

        return null;
    }

    /// <summary>
    /// True as soon as any sub group has a Reached entry.
    /// </summary>
    private bool CanGetReward(MainCamp mainCamp)
    {
        foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
        {
            if (CanGetReward(pair.Value))
            {
                return true;
            }
        }

        return false;
    }

    private bool CanGetReward(List<CampVo> campVoList)
    {
        int count = campVoList.Count;
        for (int i = 0; i < count; i++)
        {
            if (campVoList[i].RewardState == CampRewardState.Reached)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An empty list counts as fully rewarded.
    /// </summary>
    private bool IsGetAllRewardByMainGroupId(List<CampVo> campVoList)
    {
        int count = campVoList.Count;
        for (int i = 0; i < count; i++)
        {
            if (campVoList[i].RewardState != CampRewardState.Rewarded)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sub-group lists are ordered by ascending Id and tabs by ascending SubGroup, so after sorting
    /// subTabInfoList[0] is the lowest sub group.
    /// </summary>
    private void SortCampInfo()
    {
        SortMainCamp();
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
            {
                pair.Value.Sort(SortCampVoById);
            }
            mainCamp.subTabInfoList.Sort(SortCampByGroup);
        }
    }

    private void SortMainCamp()
    {
        _mainCampList.Sort(SortCampInfo);
    }

    /// <summary>
    /// Ordering: main camps with a claimable reward first, then those with rewards still unclaimed,
    /// then fully rewarded ones, each by ascending group. Example: group 3 claimable, group 1 fully
    /// rewarded and group 2 unclaimed but not reached sort as 3, 2, 1. Equal groups compare as 1,
    /// never 0.
    /// </summary>
    private int SortCampInfo(MainCamp a, MainCamp b)
    {
        bool aCanGetReward = CanGetReward(a);
        bool bCanGetReward = CanGetReward(b);

        if (aCanGetReward && bCanGetReward)
        {
            return a.group < b.group ? -1 : 1;
        }
        else if (aCanGetReward || bCanGetReward)
        {
            return aCanGetReward ? -1 : 1;
        }
        else
        {
            return SortByGettedReward(a, b);
        }
    }

    /// <summary>
    /// Despite their names, both flags are true when a main camp still has some reward not
    /// Rewarded; those camps sort first.
    /// </summary>
    private int SortByGettedReward(MainCamp a, MainCamp b)
    {
        bool aIsGetAllReward = !IsGetAllRewardByMainGroup(a);
        bool bIsGetAllReward = !IsGetAllRewardByMainGroup(b);

        if (aIsGetAllReward && bIsGetAllReward)
        {
            return a.group < b.group ? -1 : 1;
        }
        else if (aIsGetAllReward || bIsGetAllReward)
        {
            return aIsGetAllReward ? -1 : 1;
        }
        return a.group < b.group ? -1 : 1;
    }

    /// <summary>
    /// Equal ids compare as 1, never 0.
    /// </summary>
    private int SortCampVoById(CampVo a, CampVo b)
    {
        if (a.Id < b.Id)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    private int SortCampByGroup(CampVo a, CampVo b)
    {
        if (a.SubGroup < b.SubGroup)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// A CampVo with an existing id replaces the old object in place. A new id joins its sub group,
    /// and a new sub group also gets a tab entry holding this CampVo. A new main group is created
    /// with one sub group and one tab.
    /// </summary>
    private void AddToMainCampList(CampVo campVo)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];

            if (mainCamp.group == campVo.MainGroup)
            {
                Dictionary<int, List<CampVo>> campDic = mainCamp.campDic;
                int subGrp = campVo.SubGroup;
                List<CampVo> campList = null;
                if (campDic.TryGetValue(subGrp, out campList))
                {
                    int index = FindCampVoIndex(campList, campVo.Id);
                    if (index != -1)
                    {
                        campList[index] = campVo;
                    }
                    else
                    {
                        campList.Add(campVo);
                    }
                }
                else
                {
                    campList = new List<CampVo>();
                    campList.Add(campVo);
                    campDic.Add(subGrp, campList);
                    mainCamp.subTabInfoList.Add(campVo);
                }
                return;
            }
        }

        MainCamp newMainCamp = new MainCamp();
        newMainCamp.group = campVo.MainGroup;
        newMainCamp.subTabInfoList.Add(campVo);
        List<CampVo> list = new List<CampVo>();
        list.Add(campVo);
        newMainCamp.campDic.Add(campVo.SubGroup, list);
        _mainCampList.Add(newMainCamp);
    }

    /// <summary>
    /// Picks the CampVo subclass from the generalize value; any other value gives null.
    /// </summary>
    private CampVo CreateCampVo(CampInfo data)
    {
        CampVo campVo = null;
        CampGeneralize generalize = (CampGeneralize)data.Generalize;

        if (generalize == CampGeneralize.Reward)
        {
            campVo = new RewardCampVo(data);
        }
        else if (generalize == CampGeneralize.Rank)
        {
            campVo = new RankingCampVo(data);
        }
        else if (generalize == CampGeneralize.System)
        {
            campVo = new SystemCampVo(data);
        }
        else if (generalize == CampGeneralize.NoReward)
        {
            campVo = new NoRewardVo(data);
        }

        return campVo;
    }

    /// <summary>
    /// Returns the live list held by the main camp, so callers that change it change the manager's
    /// data. Returns null with a debug warning when not found.
    /// </summary>
    public List<CampVo> GetCampVoList(int mainGroup, int subGroup)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            if (mainCamp.group == mainGroup)
            {
                List<CampVo> list = null;
                if (mainCamp.campDic.TryGetValue(subGroup, out list))
                {
                    return list;
                }
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find CampVoInfo mainGroup:{0} subGroup:{1}", mainGroup, subGroup));
        }
        return null;
    }

    /// <summary>
    /// Linear search; returns the first index with a matching id, or -1.
    /// </summary>
    public static int FindCampVoIndex(List<CampVo> list, int id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            CampVo campVo = list[i];
            if (campVo.Id == id)
            {
                return i;
            }
        }

        return -1;
    }

    public static int FindCampVoIndex(List<CampVo> list, CampType type)
    {
        for (int i = 0; i < list.Count; i++)
        {
            CampVo campVo = list[i];
            if (campVo.Type == type)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Camps without a need list add nothing. Ids are kept unique.
    /// </summary>
    private void UpdateRelatedItemInfo(CampVo campVo)
    {
        List<CampBaseReward> needItemList = campVo.GetNeedItemList();
        if (needItemList == null)
        {
            return;
        }

        for (int i = 0; i < needItemList.Count; i++)
        {
            int itemId = needItemList[i].ItemInfo.ItemId;

            if (!_campRelatedItemList.Contains(itemId))
            {
                _campRelatedItemList.Add(itemId);
            }
        }
    }

    private void OnItemInfoChanged(ItemInfo itemInfo, int value)
    {
        if (!_campRelatedItemList.Contains(itemInfo.ItemId))
        {
            return;
        }

        UpdateCampRewardState();
    }

    /// <summary>
    /// Gold and soul arrive as player attributes, not item changes. Each triggers a recheck only
    /// when its matching item id is in the related list.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        bool isGoldItem = type == PlayerAttributeType.Gold && _campRelatedItemList.Contains(2);
        bool isSoulItem = type == PlayerAttributeType.Soul && _campRelatedItemList.Contains(4);

        bool isNotMoneyItem = !isGoldItem && !isSoulItem;
        if (isNotMoneyItem)
        {
            return;
        }

        UpdateCampRewardState();
    }

    /// <summary>
    /// A full item list can change any camp's requirements, so every camp is rechecked.
    /// </summary>
    private void OnItemListReceived()
    {
        UpdateCampRewardState();
    }

    /// <summary>
    /// Recomputes every CampVo's own state first, then the per-entrance flags, which read those
    /// states.
    /// </summary>
    private void UpdateCampRewardState()
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
            {
                UpdateCampVoRewardState(pair.Value);
            }
        }

        UpdateCanGetRewardState();
    }

    /// <summary>
    /// Fires the change event only when claimability flipped or the CampVo reports a cost-item
    /// change, so unchanged camps stay quiet.
    /// </summary>
    private void UpdateCampVoRewardState(List<CampVo> campVoList)
    {
        for (int i = 0; i < campVoList.Count; i++)
        {
            CampVo campVo = campVoList[i];

            bool oldCanReward = campVo.RewardState == CampRewardState.Reached;
            campVo.UpdateRewardState();
            bool newCanReward = campVo.RewardState == CampRewardState.Reached;

            if (oldCanReward != newCanReward || campVo.IsHasCostItemChanged)
            {
                if (SingleCampVoChangedEvent != null)
                {
                    SingleCampVoChangedEvent(campVo);
                }
            }
        }
    }

    /// <summary>
    /// Sorts first so the main-camp order reflects the new states. The change test is a plain
    /// inequality of the old and new flags, and the stored flag is updated before the event fires
    /// so listeners read the new value.
    /// </summary>
    private void UpdateCanGetRewardState()
    {
        SortMainCamp();
        for (int i = 0; i < _rewardStateList.Count; i++)
        {
            CampRewardStateInfo oldInfo = _rewardStateList[i];
            bool oldCanRewardState = oldInfo.CanGetReward;
            bool newCanRewardState = CanGetReward(oldInfo.Type);

            bool isChanged = !oldCanRewardState && newCanRewardState || oldCanRewardState && !newCanRewardState;
            if (isChanged)
            {
                oldInfo.CanGetReward = newCanRewardState;
                if (CanGetRewardStateChangedEvent != null)
                {
                    CanGetRewardStateChangedEvent(oldInfo.Type);
                }
            }
        }
    }

    /// <summary>
    /// True if any main camp mapped to this entrance has a Reached entry in any sub group.
    /// </summary>
    private bool CanGetReward(CampEntranceType type)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            if (type != GetEntranceType(mainCamp))
            {
                continue;
            }

            if (CanGetReward(mainCamp))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first system parameter other than -1 across the sub groups of the first main
    /// camp with a tab of this type, or -1.
    /// </summary>
    public int GetOpenedSystemParam(CampType type, int condition = -1)
    {
        MainCamp mainCamp = GetMainCampByType(type);

        if (mainCamp == null)
        {
            return -1;
        }

        foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
        {
            List<CampVo> list = pair.Value;
            int id = GetSystemCampParam(type, list, condition);
            if (id != -1)
            {
                return id;
            }
        }

        return -1;
    }

    /// <summary>
    /// Within one sub group, a CampVo of another type ends the search for that list with -1, and
    /// the caller moves on to the next sub group.
    /// </summary>
    private static int GetSystemCampParam(CampType type, List<CampVo> list, int condition)
    {
        for (int i = 0; i < list.Count; i++)
        {
            CampVo campVo = list[i];

            if (campVo.Type != type)
            {
                return -1;
            }

            int param = campVo.GetSystemParam(condition);
            if (param != -1)
            {
                return param;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first reward item that IsFullItem reports as full, or null when none is.
    /// </summary>
    public static ItemInfo GetFullItemAfterReward(List<CampBaseReward> rewardItemList)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        int listCount = rewardItemList.Count;

        for (int i = 0; i < listCount; i++)
        {
            ItemInfo itemInfo = rewardItemList[i].ItemInfo;

            if (gm.ItemMgr.IsFullItem(itemInfo))
            {
                return itemInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Any main camp mapping to the entrance makes it active; its reward state is not considered.
    /// </summary>
    private bool IsCampActive(CampEntranceType entranceType)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            if (IsTheCamp(_mainCampList[i], entranceType))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Returns the live dictionary of the first main camp for the entrance, or null.
    /// </summary>
    public Dictionary<int, List<CampVo>> FindInfoDicByEntranceType(CampEntranceType entranceType)
    {
        MainCamp mainCamp = FindMainCampByEntranceType(entranceType);
        if (mainCamp != null)
        {
            return mainCamp.campDic;
        }

        return null;
    }

    public MainCamp FindMainCampByEntranceType(CampEntranceType entranceType)
    {
        List<MainCamp> list = MainCampList;
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            MainCamp mainCamp = list[i];
            if (IsTheCamp(mainCamp, entranceType))
            {
                return mainCamp;
            }
        }

        return null;
    }

    public static bool IsTheCamp(MainCamp mainCamp, CampEntranceType entranceType)
    {
        return GetEntranceType(mainCamp) == entranceType;
    }

    /// <summary>
    /// Reads the first tab, which every main camp in the list has, because emptied main camps are
    /// removed. The numeric type is tested against the thresholds first, then specific types, with
    /// Normal as the fallback. Example: a type value of 10003 is not below 10001 but is below
    /// 10006, so it maps to OldPlayer.
    /// </summary>
    public static CampEntranceType GetEntranceType(MainCamp mainCamp)
    {
        CampVo campVo = mainCamp.subTabInfoList[0];

        if ((int)campVo.Type < 10001)
        {
            return CampEntranceType.Normal;
        }

        if ((int)campVo.Type < 10006)
        {
            return CampEntranceType.OldPlayer;
        }

        if (campVo.Type == CampType.Crush)
        {
            return CampEntranceType.Crush;
        }
        if (campVo.Type == CampType.RechargeLimit)
        {
            return CampEntranceType.RechargeLimit;
        }
        if (campVo.Type == CampType.LimitCharge)
        {
            return CampEntranceType.LimitCharge;
        }
        if (campVo.Type == CampType.RechargeDaysGold)
        {
            return CampEntranceType.RechargeDaysGold;
        }
        if (campVo.Type == CampType.HongBao)
        {
            return CampEntranceType.HongBao;
        }

        return CampEntranceType.Normal;
    }

    
    /// <summary>
    /// Several entrances share a panel: Normal and OldPlayer use CampPanel, and all four limit and
    /// recharge-limit variants use LimitChargePanel. Unlisted entrances fall back to CampPanel.
    /// </summary>
    public static PanelType GetPanelType(CampEntranceType type)
    {
        PanelType panelType = PanelType.CampPanel;
        switch (type)
        {
            case CampEntranceType.Normal:
            case CampEntranceType.OldPlayer:
                panelType = PanelType.CampPanel;
                break;
            case CampEntranceType.LimitCharge:
                panelType = PanelType.LimitChargePanel;
                break;
            case CampEntranceType.RechargeLimit:
                panelType = PanelType.LimitChargePanel;
                break;
            case CampEntranceType.RechargeDaysGold:
                panelType = PanelType.RechargeDaysGoldPanel;
                break;
            case CampEntranceType.Crush:
                panelType = PanelType.CrushPanel;
                break;
            case CampEntranceType.HongBao:
                panelType = PanelType.HongBaoPanel;
                break;
            case CampEntranceType.CampSpecil:
                panelType = PanelType.CampSpecilPanel;
                break;
            case CampEntranceType.newRechargeLimit:
                panelType = PanelType.LimitChargePanel;
                break;
            case CampEntranceType.newLimitCharge:
                panelType = PanelType.LimitChargePanel;
                break;
            case CampEntranceType.newRechargeDaysGold:
                panelType = PanelType.RechargeDaysGoldPanel;
                break;
            default:
                panelType = PanelType.CampPanel;
                break;
        }

        return panelType;
    }
    /// <summary>
    /// Non-null only while a ResReceiveCamp batch waits to be flushed.
    /// </summary>
    private TimerEvent _timer;
    /// <summary>
    /// Real time since startup when the current batch began, used with Unscaled timing so pauses
    /// and time scale do not delay the flush.
    /// </summary>
    private float _lastTime;
    /// <summary>
    /// Seconds a batch stays open before it is flushed.
    /// </summary>
    private float _addCampInterval = 2f;
    /// <summary>
    /// One entry per CAMP_ENTRANCE value, created in the constructor and changed only by
    /// UpdateCanGetRewardState.
    /// </summary>
    private List<CampRewardStateInfo> _rewardStateList = new List<CampRewardStateInfo>();
}

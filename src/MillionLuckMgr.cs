/*
 * Runs a lottery feature: it caches the reward and shop tables the server sends, tracks whether
 * the event is open and unlocked for the player, sends lottery, exchange and polling requests, and
 * turns the replies into state that UI code reads through properties once the matching event
 * fires. Server replies arrive through Protocol handlers registered in the constructor. A timer
 * callback polls pool records and the accumulated soul, but only while the feature is both
 * unlocked and open. The reward table must arrive before the id list, because ResMillionList drops
 * ids the table lacks, and lottery results are mapped onto slots of that list.
 */
using System;
using System.Collections.Generic;

// 百万招财
public class MillionLuckMgr : GameSystem
{
    /// <summary>
    /// Ten-draw multiplier: GetLotteryCost multiplies the single cost by it, and ResMillionLottery
    /// treats more than this many rewards as a special event.
    /// </summary>
    public const int TEN = 10;
    /// <summary>
    /// Seconds between PoolRewardTimeUpdateEvent firings, measured against TimeManager.SystemTime.
    /// </summary>
    public const int ONE_MINUTE = 60;

    // 抽奖类型
    public enum LotteryType
    {
        // 一次
        One = 0,
        // 十次
        Ten,
    }
    /// <summary>
    /// Set only by a successful lottery reply; the reply's Type 0 maps to One and any other value
    /// to Ten.
    /// </summary>
    LotteryType _curLotteryType; // 当前抽奖类型
    public LotteryType CurLotteryType { get { return _curLotteryType; } }

    // 是否有致富奖池
    bool _isSpecialEvent = false;
    /// <summary>
    /// True after a lottery reply that had a positive SpecialPos or more than TEN rewards.
    /// </summary>
    public bool IsSpecialEvent { get { return _isSpecialEvent; } }

    int _specialIndex = 0;
    /// <summary>
    /// Slot in MillionList picked for the special pool. It is rewritten only when a lottery is
    /// special, so after a normal draw it keeps its old value.
    /// </summary>
    public int SpecialIndex { get { return _specialIndex; } }

    // 奖品信息
    public enum RewardType
    {
        // 无效
        Invalid = 0,
        // 招财奖品池
        SoulPool,
        // 普通
        Normal,
        // 致富奖池
        Special,
    }

    /// <summary>
    /// One slot of the current board: a row id from the reward table plus that row's reward type,
    /// copied when ResMillionList builds the board.
    /// </summary>
    public struct MillionInfo
    {
        // 配置表中的id
        public int millionId;
        // 奖励类型
        public RewardType rewardType;
    }

    // 当前百万招财
    List<MillionInfo> _millionInfoList = new List<MillionInfo>();
    /// <summary>
    /// Exposes the live list, so callers see in-place changes; handlers clear and refill it rather
    /// than replacing it.
    /// </summary>
    public List<MillionInfo> MillionList { get { return _millionInfoList; } }

    // 位置
    List<int> _curLotteryIndexList = new List<int>();
    /// <summary>
    /// Board slots hit by the last lottery, one per distinct reward id, sorted ascending; special
    /// slots are never included.
    /// </summary>
    public List<int> CurLotteryIndexList { get { return _curLotteryIndexList; } }

    // 奖品
    List<RewardItem> _lotteryReward = new List<RewardItem>();
    /// <summary>
    /// Items from the last lottery, with one entry per item id after counts are merged, sorted by
    /// item id.
    /// </summary>
    public List<RewardItem> LotteryReward { get { return _lotteryReward; } }

    // 暂存列表
    List<int> _templateIndexList = new List<int>();
    /// <summary>
    /// Reusable scratch lists, cleared at the start of each use. RandomIndex fills
    /// _templateIndexList while SetCurLotteryIndexList iterates _templateMillionIdList, so the two
    /// must stay separate lists.
    /// </summary>
    List<int> _templateMillionIdList = new List<int>();

    public event Callback InitInfoEvent;
    public event Callback MillionListChangedEvent;
    public event Callback PoolRewardInfoChangedEvent;
    public event Callback SelfPoolRewardInfoChangedEvent;
    public event Callback PoolRewardTimeUpdateEvent;
    public event Callback<LotteryType> StartLotteryEvent;
    public event Callback AccumulateSoulChangedEvent;
    public event Callback ExchangeMillionItemEvent;
    public event Callback CloseTimeUpdateEvent;
    public event Callback InitStoreEvent;

    // 奖池记录
    List<MillionPoolRewardInfo> _poolRewardInfo = new List<MillionPoolRewardInfo>();
    /// <summary>
    /// Cursor for GetPoolRewardInfo's round-robin over _poolRewardInfo; reset to 0 whenever that
    /// list is replaced or cleared.
    /// </summary>
    int _curPoolRewardIndex = 0;
    /// <summary>
    /// Despite the name, holds the next SystemTime at which PoolRewardTimeUpdateEvent may fire; 0
    /// makes the first tick fire at once.
    /// </summary>
    float _updateRewardTimeInterval;

    // 个人记录
    List<MillionPoolRewardInfo> _poolRewardSelfInfos = new List<MillionPoolRewardInfo>();
    /// <summary>
    /// Starts from the Soul total in a full self-record reply and grows as single self records
    /// arrive.
    /// </summary>
    int _selfRewardTotalSoul = 0;

    // 招财表缓存
    Dictionary<int, MillionBaseInfo> _baseInfo = new Dictionary<int, MillionBaseInfo>();

    // 百万之星表缓存
    Dictionary<int, ShopBaseInfo> _baseShopInfo = new Dictionary<int, ShopBaseInfo>();
    // 正在售卖的id
    List<int> _sellingList = new List<int>();
    /// <summary>
    /// ResMillionShopBaseInfo and ResMillionInfo can both replace or edit this list, so callers
    /// should re-read the property rather than keep the reference.
    /// </summary>
    public List<int> SellingList { get { return _sellingList; } }

    // 奖励领取结果
    List<RewardItem> _exchangeReward = new List<RewardItem>();

    TimerEvent _timerEvent;
    bool _isSystemUnlock;

    bool _isOpen;
    public bool IsOpen
    {
        get { return _isOpen; }
        private set
        {
            // Returning early on no change keeps the clearing and the events from running twice
            // for one state.
            if (_isOpen == value)
            {
                return;
            }
            _isOpen = value;
            if (!_isOpen)
            {
                // On closing, both record lists are emptied and their events raised so views drop
                // stale entries.
                _poolRewardInfo.Clear();
                _curPoolRewardIndex = 0;
                if (PoolRewardInfoChangedEvent != null)
                {
                    PoolRewardInfoChangedEvent();
                }

                _poolRewardSelfInfos.Clear();
                if (SelfPoolRewardInfoChangedEvent != null)
                {
                    SelfPoolRewardInfoChangedEvent();
                }
            }
            else
            {
                // On opening, both poll deadlines are set to now, so the next Tick requests pool
                // records and soul straight away.
                float curTime = Singleton<TimeManager>.Instance.SystemTime;
                _nextRequestAccumulateSoulTime = curTime;
                _nextRequestPoolInfoTime = curTime;
            }
        }
    }

    /// <summary>
    /// Setter fires AccumulateSoulChangedEvent only when the value really changes; OnLogin writes
    /// the field directly so a reset raises no event.
    /// </summary>
    long _accumulateSoul;
    public long AccumulateSoul
    {
        get { return _accumulateSoul; }
        private set
        {
            if (_accumulateSoul == value)
            {
                return;
            }
            _accumulateSoul = value;
            if (AccumulateSoulChangedEvent != null)
            {
                AccumulateSoulChangedEvent();
            }
        }
    }

    public MillionLuckMgr()
    {
        // Every handler registered here is removed again in Destroy, so the two lists must be kept
        // in step.
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        Protocol protocol = netWork.Protocol;

        protocol.OnResMillionRewardBaseInfoMessage += ResMillionRewardBaseInfo;
        protocol.OnResMillionShopBaseInfoMessage += ResMillionShopBaseInfo;

        protocol.OnResMillionInfoMessage += ResMillionInfo;
        protocol.OnResMillionListMessage += ResMillionList;
        protocol.OnResMillionLotteryMessage += ResMillionLottery;

        protocol.OnResMillionPoolRewardInfoMessage += ResMillionPoolRewardInfo;

        protocol.OnResMillionAccumulateSoulMessage += ResMillionAccumulateSoul;

        protocol.OnResExchangeMillionItemMessage += ResExchangeMillionItem;

        protocol.OnResMillionPoolRewardSelfInfosMessage += ResMillionPoolRewardSelfInfos;
        protocol.OnResMillionPoolRewardSelfInfoMessage += ResMillionPoolRewardSelfInfo;

        GameManager gMgr = Singleton<GameManager>.Instance;
        gMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        // Tick adds one to each record's Seconds per call, so it relies on this timer calling it
        // about once per second.
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0, 1f, TimeType.Unscaled);
    }

    public override void Destroy()
    {
        UnityNetWork netWork = Singleton<UnityNetWork>.Instance;
        // Singletons may already be gone during shutdown, hence the null checks before
        // unsubscribing.
        if (netWork != null)
        {
            Protocol protocol = netWork.Protocol;
            protocol.OnResMillionRewardBaseInfoMessage -= ResMillionRewardBaseInfo;
            protocol.OnResMillionShopBaseInfoMessage -= ResMillionShopBaseInfo;

            protocol.OnResMillionInfoMessage -= ResMillionInfo;
            protocol.OnResMillionListMessage -= ResMillionList;
            protocol.OnResMillionLotteryMessage -= ResMillionLottery;

            protocol.OnResMillionPoolRewardInfoMessage -= ResMillionPoolRewardInfo;

            protocol.OnResMillionAccumulateSoulMessage -= ResMillionAccumulateSoul;

            protocol.OnResExchangeMillionItemMessage -= ResExchangeMillionItem;

            protocol.OnResMillionPoolRewardSelfInfosMessage -= ResMillionPoolRewardSelfInfos;
            protocol.OnResMillionPoolRewardSelfInfoMessage -= ResMillionPoolRewardSelfInfo;
        }

        GameManager gMgr = Singleton<GameManager>.Instance;
        if (gMgr != null)
        {
            gMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }

        ClearTimer();
    }

    void ClearTimer()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Only an initial login resets state; a non-initial login keeps cached tables and lists.
        if (isInit == false)
        {
            return;
        }

        _isSystemUnlock = false;
        // Backing fields are written directly so no change events fire during the reset.
        _isOpen = false;
        _millionInfoList.Clear();

        _poolRewardInfo.Clear();
        _curPoolRewardIndex = 0;

        _poolRewardSelfInfos.Clear();

        _updateRewardTimeInterval = 0;

        _selfRewardTotalSoul = 0;
        _exchangeReward.Clear();

        _sellingList.Clear();

        _accumulateSoul = 0;

        // Zero close time stops UpdateCloseLeftTime until ResMillionInfo sets a new one.
        _closeTime = 0;
        _closeLeftTime = 0;
        _nextRequestPoolInfoTime = 0f;
        _nextRequestAccumulateSoulTime = 0f;
    }

    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }

        // Runs the level check once at start, since the level may already meet the requirement
        // before any attribute change.
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
    }

    void OnPlayerAttributeChanged(PlayerAttributeType attType, int changeValue)
    {
        // Once unlocked, level changes are ignored; only UpdateSystemOpenState calls from
        // ResMillionInfo can lock the feature again.
        if (_isSystemUnlock || attType != PlayerAttributeType.Level)
        {
            return;
        }

        UpdateSystemOpenState();
    }

    void UpdateSystemOpenState()
    {
        GameManager gMgr = Singleton<GameManager>.Instance;
        // Unlock needs both the configured level and an open event, e.g. level 30 against
        // NeedLevel 25 still stays locked while IsOpen is false.
        _isSystemUnlock = gMgr.MainPlayer.PlayerInfo.PlayerLevel >= GetMillionSetting().NeedLevel && IsOpen;

        gMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Million, _isSystemUnlock);
    }

    private void ResMillionRewardBaseInfo(Message msg)
    {
        // Rebuilds the table cache from scratch on every reply.
        _baseInfo.Clear();

        ResMillionRewardBaseInfoMessage rwMleg = (ResMillionRewardBaseInfoMessage)msg;
        List<MillionBaseInfo> infos = rwMleg.GetInfos();
        for (int i = 0; i < infos.Count; ++i)
        {
            MillionBaseInfo info = infos[i];
            // Dictionary.Add throws on a repeated MillionId, unlike the shop handler, which skips
            // repeats.
            _baseInfo.Add(info.MillionId, info);
        }

        // Drops board slots whose id is no longer in the new table. The index steps back after
        // each removal so the next element is not skipped.
        for(int i = 0; i< _millionInfoList.Count; ++i)
        {
            MillionInfo info = _millionInfoList[i];
            if (!_baseInfo.ContainsKey(info.millionId))
            {
                _millionInfoList.RemoveAt(i);
                --i;
            }
        }

        if (MillionListChangedEvent != null)
        {
            MillionListChangedEvent();
        }
    }

    private void ResMillionShopBaseInfo(Message msg)
    {
        _baseShopInfo.Clear();

        ResMillionShopBaseInfoMessage rwMsg = (ResMillionShopBaseInfoMessage)msg;
        List<ShopBaseInfo> infos = rwMsg.GetInfos();
        for (int i = 0; i < infos.Count; ++i)
        {
            ShopBaseInfo info = infos[i];
            // Repeated CommodityIDs keep the first entry; later ones are logged in debug builds
            // and ignored.
            if (_baseShopInfo.ContainsKey(info.CommodityID))
            {
                if(Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(String.Format("ResMillionShopBaseInfoMessage shopInfo:{0} is already in _shopBaseInfoList", info.CommodityID));
                }
                continue;
            }
            int id = info.CommodityID;
            _baseShopInfo.Add(id, info);

            // New shop ids are appended to the selling list, and ids already there keep their
            // order.
            if(_sellingList.Contains(id) == false)
            {
                _sellingList.Add(id);
            }
        }

        // 下架的商品id移除
        for(int i = 0; i< _sellingList.Count; ++i)
        {
            int id = _sellingList[i];
            if(_baseShopInfo.ContainsKey(id) == false)
            {
                // Stepping back after RemoveAt keeps the loop from skipping the element that moved
                // into slot i.
                _sellingList.RemoveAt(i);
                --i;
            }
        }

        if (InitStoreEvent != null)
        {
            InitStoreEvent();
        }
    }

    private void ResMillionInfo(Message msg)
    {
        ResMillionInfoMessage rwMsg = (ResMillionInfoMessage)msg;

        // Replaces the selling list with the server's own list, so it can differ from the ids in
        // _baseShopInfo.
        _sellingList = rwMsg.GetSellingList();

        AccumulateSoul = rwMsg.Soul;

        // Going through the IsOpen setter triggers the record clearing or poll reset above.
        IsOpen = rwMsg.Open == 1;
        if(_isOpen)
        {
            // Turns relative seconds into an absolute deadline on SystemTime. For example,
            // CloseSeconds 3600 at SystemTime 500 gives _closeTime 4100, and Tick later counts
            // CloseLeftTime down from 3600.
            float curTime = Singleton<TimeManager>.Instance.SystemTime;
            long closeSeconds = rwMsg.CloseSeconds;
            CloseLeftTime = closeSeconds;
            _closeTime = closeSeconds + curTime;
        }
        
        // Runs after IsOpen is updated so the unlock state reflects the new open flag, and can
        // lock the feature when the event has closed.
        UpdateSystemOpenState();

        if (Global.LOG)
        {
            string strIsOpen = IsOpen ? "开启" : "未开启";
            UnityEngine.Debug.Log(String.Format("ResMillionInfoMessage open:{0} 百万招财：{1}", rwMsg.Open, strIsOpen));
        }

        if (InitInfoEvent != null)
        {
            InitInfoEvent();
        }
    }

    private void ResMillionAccumulateSoul(Message msg)
    {
        ResMillionAccumulateSoulMessage rwMsg = (ResMillionAccumulateSoulMessage)msg;
        AccumulateSoul = rwMsg.Soul;

        // Pushes the next soul poll out from this reply, so a reply also delays Tick's next
        // request.
        _nextRequestAccumulateSoulTime = Singleton<TimeManager>.Instance.SystemTime + GetMillionSetting().DemandMessageTime;
    }

    private void ResMillionLottery(Message msg)
    {
        ResMillionLotteryMessage rwMsg = (ResMillionLotteryMessage)msg;
        // A non-zero Result leaves all lottery state untouched and raises no event.
        if (rwMsg.Result != 0)
        {
            if(Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("million lottery falied:{0}", rwMsg.Result));
            }

            return;
        }

        _curLotteryType = (rwMsg.Type == 0 ? LotteryType.One : LotteryType.Ten);
        // For example, a ten-draw reply carrying 11 rewards counts as special even with SpecialPos
        // 0.
        _isSpecialEvent = rwMsg.SpecialPos > 0 || rwMsg.GetMillionReward().Count > TEN;
        if (_isSpecialEvent)
        {
            // Chosen from the current board before the hit list is built, so both refer to the
            // same MillionList.
            _specialIndex = GetSpecialIndex();
        }

        // Both setters read the same reward list, one for board positions and one for item totals.
        SetCurLotteryIndexList(rwMsg.GetMillionReward());
        SetCurMilionReward(rwMsg.GetMillionReward());

        if (StartLotteryEvent != null)
        {
            StartLotteryEvent(_curLotteryType);
        }
    }

    int GetSpecialIndex()
    {
        // The first Special slot's id is used. If the board has none, RandomIndex(0) runs, which
        // falls back to slot 0 when no slot has id 0.
        int millionId = 0;
        for (int i = 0; i < _millionInfoList.Count; ++i)
        {
            MillionInfo info = _millionInfoList[i];
            if (info.rewardType == RewardType.Special)
            {
                millionId = info.millionId;
                break;
            }
        }

        return RandomIndex(millionId);
    }


    void SetCurLotteryIndexList(List<MillionReward> rewardList)
    {
        _curLotteryIndexList.Clear();
        _templateMillionIdList.Clear();

        // Collapses repeated ids, e.g. rewards [5, 5, 7] give [5, 7], so each id lights only one
        // slot.
        for (int i = 0; i < rewardList.Count; ++i)
        {
            int millionId = rewardList[i].MillionId;
            if (_templateMillionIdList.Contains(millionId))
            {
                continue;
            }

            _templateMillionIdList.Add(millionId);
        }

        for (int i = 0; i < _templateMillionIdList.Count; ++i)
        {
            int millionId = _templateMillionIdList[i];
            // Picks one board slot showing this id. Special slots are skipped, and the special
            // slot comes from GetSpecialIndex instead.
            int index = RandomIndex(millionId);
            if (_millionInfoList[index].rewardType == RewardType.Special)
            {
                if(Global.DEBUG)
                {
                    UnityEngine.Debug.LogWarning(String.Format("rewardList forbid appear special millionId:{0}", millionId));
                }

                continue;
            }

            _curLotteryIndexList.Add(index);
        }

        // Sorts so the hit slots come out in ascending board order.
        _curLotteryIndexList.Sort(SortLotteryByIndex);
    }

    int RandomIndex(int millionId)
    {
        _templateIndexList.Clear();
        // Gathers every slot holding the id, e.g. board ids [5, 7, 5] and id 5 give candidates [0,
        // 2].
        for (int i = 0; i < _millionInfoList.Count; ++i)
        {
            if (_millionInfoList[i].millionId != millionId)
            {
                continue;
            }

            _templateIndexList.Add(i);
        }

        if (_templateIndexList.Count == 0)
        {
            if(Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("Can't find millionId:{0} in _millionList", millionId));
            }
            // A missing id falls back to slot 0, so callers always get a valid-looking index when
            // the board is not empty.
            return 0;
        }

        // Random.Range with int arguments excludes the upper bound, so the pick is always one of
        // the candidates.
        int randomIndex = UnityEngine.Random.Range(0, _templateIndexList.Count);
        return _templateIndexList[randomIndex];
    }

    static int SortLotteryByIndex(int left, int right)
    {
        // Returns -1 or 1 only, never 0; it is used only for ascending order.
        return left < right ? -1 : 1;
    }

    static int SortPoolRewardInfo(MillionPoolRewardInfo left, MillionPoolRewardInfo right)
    {
        // Orders records by ascending Seconds; used for both the pool list and the self list.
        return left.Seconds < right.Seconds ? -1 : 1;
    }

    private void ResMillionPoolRewardInfo(Message msg)
    {
        ResMillionPoolRewardInfoMessage rwMsg = (ResMillionPoolRewardInfoMessage)msg;
        // Replaces the list with the reply's list, so earlier references held by callers stop
        // being updated.
        _poolRewardInfo = rwMsg.GetMillionPoolRewardInfo();
        _poolRewardInfo.Sort(SortPoolRewardInfo);
        _curPoolRewardIndex = 0;

        // Pushes the next pool poll out from this reply, like the soul handler.
        _nextRequestPoolInfoTime = Singleton<TimeManager>.Instance.SystemTime + GetMillionSetting().RecentMessageTime;

        if (PoolRewardInfoChangedEvent != null)
        {
            PoolRewardInfoChangedEvent();
        }
    }

    private void ResMillionPoolRewardSelfInfos(Message msg)
    {
        ResMillionPoolRewardSelfInfosMessage rwMsg = (ResMillionPoolRewardSelfInfosMessage)msg;
        _poolRewardSelfInfos = rwMsg.GetMillionPoolRewardInfos();
        _poolRewardSelfInfos.Sort(SortPoolRewardInfo);

        // Resets the running total to the server's figure, discarding any amounts added locally
        // from single records.
        _selfRewardTotalSoul = (int)rwMsg.Soul;

        if (SelfPoolRewardInfoChangedEvent != null)
        {
            SelfPoolRewardInfoChangedEvent();
        }
    }

    private void ResMillionPoolRewardSelfInfo(Message msg)
    {
        ResMillionPoolRewardSelfInfoMessage rwMsg = (ResMillionPoolRewardSelfInfoMessage)msg;

        MillionPoolRewardInfo reward = rwMsg.MillionPoolRewardInfo;
        // New records go to the front, matching the ascending-Seconds order used by the full list.
        _poolRewardSelfInfos.Insert(0, reward);

        int rewardListCount = _poolRewardSelfInfos.Count;
        // Trims to the configured size, e.g. a limit of 20 with 21 entries drops the last (oldest)
        // one. Only one entry is removed per call.
        if (rewardListCount > GetMillionSetting().SelfRecentMessageNumber)
        {
            _poolRewardSelfInfos.RemoveAt(rewardListCount - 1);
        }

        // Only item id 4 adds to the running total; any other item is still kept in the list but
        // only logged.
        if (reward.ItemId != 4)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("Invalid itemId:{0}", reward.ItemId));
            }
        }
        else
        {
            _selfRewardTotalSoul += reward.ItemNum;
        }

        if (SelfPoolRewardInfoChangedEvent != null)
        {
            SelfPoolRewardInfoChangedEvent();
        }
    }

    private void ResExchangeMillionItem(Message msg)
    {
        ResExchangeMillionItemMessage rMsg = (ResExchangeMillionItemMessage)msg;
        if(rMsg.Result != 0)
        {
            if(Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("exchange million item falied:{0}", rMsg.Result));
            }

            return;
        }

        // rMsg.Index is the same shop id sent by ReqExchangeMillionItem, and the reward shown is
        // that entry's configured item and count.
        ShopBaseInfo info = GetMillionStoreConfig(rMsg.Index);
        ItemInfo item = info.ShopItemDetail;
        // Holds only the latest exchange, so the previous result is cleared first.
        _exchangeReward.Clear();
        _exchangeReward.Add(new RewardItem() {itemId = item.ItemId, itemCount = item.ItemCount});

        if (ExchangeMillionItemEvent != null)
        {
            ExchangeMillionItemEvent();
        }
    }

    private void ResMillionList(Message msg)
    {
        ResMillionListMessage rwMsg = (ResMillionListMessage)msg;

        // Rebuilt from scratch; ids missing from _baseInfo are dropped, so the reward table must
        // already be loaded.
        _millionInfoList.Clear();

        List<int> idList = rwMsg.GetIdList();
        for (int i = 0; i < idList.Count; ++i)
        {
            int millionId = idList[i];
            MillionBaseInfo info = GetMillionsFortuneConfig(millionId);
            if(info != null)
            {
                // The table's integer RewardType is cast straight to the enum, so values must
                // match Invalid, SoulPool, Normal and Special in order.
                _millionInfoList.Add(new MillionInfo() { millionId = millionId, rewardType = (RewardType)info.RewardType });
            }
        }

        if (MillionListChangedEvent != null)
        {
            MillionListChangedEvent();
        }
    }

    void ReqStartLottery(LotteryType type)
    {
        ReqMillionLotteryMessage reqMsg = new ReqMillionLotteryMessage();
        // Mapped to the same 0/1 encoding that ResMillionLottery reads back.
        reqMsg.Type = (type == LotteryType.One) ? 0 : 1;
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
    }

    void ReqMillionPoolRewardInfo()
    {
        ReqMillionPoolRewardInfoMessage reqMsg = new ReqMillionPoolRewardInfoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
    }

    void ReqExchangeMillionItem(int id)
    {
        ReqExchangeMillionItemMessage reqMsg = new ReqExchangeMillionItemMessage();
        reqMsg.Index = id;
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
    }

    void ReqMillionAccumulateSoul()
    {
        ReqMillionAccumulateSoulMessage reqMsg = new ReqMillionAccumulateSoulMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
    }

    // 获取奖励类型
    public RewardType GetRewardType(int index)
    {
        // Out-of-range indexes return Invalid instead of throwing, so views can query any slot.
        if(index < 0 || index >= _millionInfoList.Count)
        {
            if(Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("Invalid LotteryIndex:{0}", index));
            }

            return RewardType.Invalid;
        }

        return _millionInfoList[index].rewardType;
    }

    float _closeLeftTime;
    public float CloseLeftTime
    {
        get { return _closeLeftTime;}
        private set
        {
            // Negative remaining time is clamped to 0, which also stops UpdateCloseLeftTime from
            // recomputing it.
            value = UnityEngine.Mathf.Max(0, value);
            if (_closeLeftTime == value)
            {
                return;
            }
            _closeLeftTime = value;
            if (CloseTimeUpdateEvent != null)
            {
                CloseTimeUpdateEvent();
            }
        }
    }

    float _closeTime;
    float _nextRequestPoolInfoTime = 0f;
    float _nextRequestAccumulateSoulTime = 0f;
    void Tick()
    {
        // Nothing is polled or counted while locked or closed, so records keep their Seconds
        // frozen in that state.
        if (!_isSystemUnlock || !_isOpen)
        {
            return;
        }

        UpdateCloseLeftTime();

        UpdateReqPoolInfoLeftTime();

        UpdateReqAccumulateSoulTime();

        UpdatePoolRewardInfosTime();
    }

    void UpdatePoolRewardInfosTime()
    {
        // MillionPoolRewardInfo can be null, so it is a reference type and these increments change
        // the stored records.
        for (int i = 0; i < _poolRewardInfo.Count; ++i)
        {
            MillionPoolRewardInfo info = _poolRewardInfo[i];
            info.Seconds++;
        }

        for (int i = 0; i < _poolRewardSelfInfos.Count; ++i)
        {
            MillionPoolRewardInfo info = _poolRewardSelfInfos[i];
            info.Seconds++;
        }

        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        // The event is throttled to once per ONE_MINUTE, while Seconds still rises each tick.
        if (_updateRewardTimeInterval <= curTime)
        {
            _updateRewardTimeInterval = curTime + ONE_MINUTE;
            if (PoolRewardTimeUpdateEvent != null)
            {
                PoolRewardTimeUpdateEvent();
            }
        }
    }

    void UpdateCloseLeftTime()
    {
        // Once the countdown reaches 0 it stays there until ResMillionInfo sets a new value.
        if(CloseLeftTime > 0)
        {
            CloseLeftTime = _closeTime - Singleton<TimeManager>.Instance.SystemTime;
        }
    }

    void UpdateReqPoolInfoLeftTime()
    {
        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        if (_nextRequestPoolInfoTime <= curTime)
        {
            // The deadline is reset before sending, so a missing reply still gets a retry after
            // RecentMessageTime.
            _nextRequestPoolInfoTime = curTime + GetMillionSetting().RecentMessageTime;
            ReqMillionPoolRewardInfo();
        }
    }

    void UpdateReqAccumulateSoulTime()
    {
        float curTime = Singleton<TimeManager>.Instance.SystemTime;
        if (_nextRequestAccumulateSoulTime <= curTime)
        {
            // Same retry pattern as the pool poll, using DemandMessageTime.
            _nextRequestAccumulateSoulTime = curTime + GetMillionSetting().DemandMessageTime;
            ReqMillionAccumulateSoul();
        }
    }

    // 抽奖状态
    public enum LotteryResult
    {
        // 功能开启
        Success = 0,
        // 系统锁定
        SystemLocked,
        // 未开启
        NotOpen,
        // 魂魄数量不足
        SoulNotEnough,
    }

    /// <summary>
    /// Checks run in order lock, open, soul, so a locked player gets SystemLocked even when also
    /// short of soul.
    /// </summary>
    public LotteryResult CanLottery(LotteryType type)
    {
        if (_isSystemUnlock == false)
        {
            return LotteryResult.SystemLocked;
        }

        if (_isOpen == false)
        {
            return LotteryResult.NotOpen;
        }

        int curSoul = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;
        // Compares the player's Soul attribute with the cost, not AccumulateSoul.
        if (curSoul < GetLotteryCost(type))
        {
            return LotteryResult.SoulNotEnough;
        }

        return LotteryResult.Success;
    }

    public LotteryResult StartLottery(LotteryType type)
    {
        // Sends the request only on Success; the state changes later when ResMillionLottery
        // arrives.
        LotteryResult result = CanLottery(type);
        if (result == LotteryResult.Success)
        {
            ReqStartLottery(type);
        }

        return result;
    }

    public enum ExchangeResult
    {
        // 成功
        Success = 0,
        // 百万之星积分不足
        ScoreNotEnough,
        // 物品达到最大值
        MaxItemNum,
        // 没有在售卖
        NotSell,
    }

    /// <summary>
    /// Static, so it reaches this manager through GameManager; an unknown id counts as not enough
    /// score.
    /// </summary>
    public static bool HasEnoughScoreToExchangeItem(int id)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        ShopBaseInfo info = gameMgr.MillionLuckMgr.GetMillionStoreConfig(id);
        if(info == null)
        {
            return false;
        }

        return gameMgr.MainPlayer.PlayerInfo.MillionScore >= info.Price;
    }

    public ExchangeResult CanExchangeItem(int id)
    {
        ShopBaseInfo info = GetMillionStoreConfig(id);
        if (info == null)
        {
            return ExchangeResult.NotSell;
        }

        // Runs a second config lookup through the static helper; both read the same _baseShopInfo
        // cache.
        if(HasEnoughScoreToExchangeItem(id) == false)
        {
            return ExchangeResult.ScoreNotEnough;
        }

        int itemId = info.ShopItemDetail.ItemId;
        int curItemNum = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId);

        ItemConfig itemInfo = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        // Rejects an exchange that would pass the item's cap, e.g. Maxcount 99, 95 owned and 5
        // offered gives 100 and MaxItemNum.
        if(info.ShopItemDetail.ItemCount + curItemNum > itemInfo.Maxcount)
        {
            return ExchangeResult.MaxItemNum;
        }

        return ExchangeResult.Success;
    }

    public ExchangeResult ExchangeMillionItem(int id)
    {
        ExchangeResult result = CanExchangeItem(id);
        if(result == ExchangeResult.Success)
        {
            ReqExchangeMillionItem(id);
        }

        return result;
    }

    public MillionPoolRewardInfo GetPoolRewardInfo()
    {
        // Returns null on an empty list; otherwise it cycles through the records, e.g. with 3
        // records it returns slots 0, 1, 2, 0 and so on.
        int count = _poolRewardInfo.Count;
        if(count == 0)
        {
            return null;
        }

        MillionPoolRewardInfo reward = _poolRewardInfo[_curPoolRewardIndex];
        ++_curPoolRewardIndex;
        if (_curPoolRewardIndex >= count)
        {
            _curPoolRewardIndex = 0;
        }

        return reward;
    }

    public int PoolRewardInfoCount { get { return _poolRewardInfo.Count; } }
    public List<MillionPoolRewardInfo> PoolRewardInfo { get { return _poolRewardInfo; } }

    public List<MillionPoolRewardInfo> PoolRewardSelfInfos { get { return _poolRewardSelfInfos; } }
    public int SelfSoulCount { get { return _selfRewardTotalSoul; } }

    public List<RewardItem> ExchangeReward { get { return _exchangeReward; } }

    static int SortReward(RewardItem left, RewardItem right)
    {
        // Returns -1 or 1 only, giving ascending item id order.
        return left.itemId < right.itemId ? -1 : 1;
    }

    void SetCurMilionReward(List<MillionReward> rewardList)
    {
        _lotteryReward.Clear();

        for (int i = 0; i < rewardList.Count; ++i)
        {
            List<ItemInfo> reward = rewardList[i].GetLotteryReward();
            for (int j = 0; j < reward.Count; ++j)
            {
                ItemInfo info = reward[j];
                // Sums across all reward entries, e.g. two entries each granting 50 of one item
                // become a single entry of 100.
                MergeReward(info.ItemId, info.ItemCount);
            }
        }

        _lotteryReward.Sort(SortReward);
    }

    void MergeReward(int itemId, int count)
    {
        for (int i = 0; i < _lotteryReward.Count; ++i)
        {
            RewardItem item = _lotteryReward[i];
            if (item.itemId == itemId)
            {
                item.itemCount += count;

                // The updated copy is written back so the list holds the new count.
                _lotteryReward[i] = item;
                return;
            }
        }

        RewardItem reward = new RewardItem()
        {
            itemId = itemId,
            itemCount = count,
        };

        _lotteryReward.Add(reward);
    }

    public static int GetLotteryCost(LotteryType type)
    {
        MillionsFortuneSetting setting = GetMillionSetting();
        if (type == LotteryType.One)
        {
            // A one-draw costs Money.count; a ten-draw costs TEN times that, e.g. 100 and 1000.
            return setting.Money.count;
        }
        return setting.Money.count * TEN;
    }

    public static MillionsFortuneSetting GetMillionSetting()
    {
        // Reads the settings row with id 1; every caller here depends on this single row.
        return Singleton<ConfigManager>.Instance.MillionsFortuneSetting.GetConfigById(1);
    }

    public ShopBaseInfo GetMillionStoreConfig(int id)
    {
        ShopBaseInfo config = null;
        // Returns null for an unknown id, logging only in debug builds; callers check for null.
        if(_baseShopInfo.TryGetValue(id, out config) == false)
        {
            if(Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("Can't find ShopBaseInfo:{0}", id));
            }
        }

        return config;
    }

    public MillionBaseInfo GetMillionsFortuneConfig(int id)
    {
        MillionBaseInfo config = null;
        // Returns null for an unknown id; ResMillionList skips such ids.
        if (_baseInfo.TryGetValue(id, out config) == false)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(String.Format("Can't find MillionBaseInfo:{0}", id));
            }
        }

        return config;
    }
}

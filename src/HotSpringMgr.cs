/*
 * Tracks the player's hot-spring state on the client: whether the feature is unlocked, which
 * spring is chosen, whether an entry is pending or active, rewards and characters met on the last
 * entry, per-spring lucky-combination progress and active spa buffs. Public checks such as
 * EnterSpring and ReqRefreshLuckyCombination check local conditions first and only then send a
 * request. The server's replies arrive through Protocol handlers that replace the cached lists and
 * raise events for listeners. Player level, VIP privilege and global buff changes feed in through
 * subscriptions made in the constructor, and Destroy removes them. Once the system unlocks, a
 * one-second unscaled timer drives SpringTickEvent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 温泉系统管理器
/// </summary>
public class HotSpringMgr : GameSystem
{

    /// <summary>
    /// 温泉副本内可以通过温泉Buff的复刻数
    /// </summary>
    public const int SPA_ROLE_COUNT = 3;

    /// <summary>
    /// 温泉类型
    /// </summary>
	public enum HotSpringType : int
	{
        /// <summary>
        /// 一般温泉
        /// </summary>
		Normal = 1,
        /// <summary>
        /// 特殊温泉
        /// </summary>
		Special = 2,
	}
    /// <summary>
    /// 当前温泉ID
    /// </summary>
    private int _curSpringId;
    /// <summary>
    /// 沐浴方式
    /// </summary>
    private TakeBathMode _curTakeBathMode;
    /// <summary>
    /// 正在泡温泉
    /// </summary>
    private bool _isTakingBath;
    /// <summary>
    /// 总共进入温泉次数
    /// </summary>
    private int _totalTakeBathTimes;
    /// <summary>
    /// 当前相遇复刻列表
    /// </summary>
    private List<int> _curMeetCharacterList = new List<int>();
    /// <summary>
    /// 奖励信息
    /// </summary>
    private List<MopReward> _rewardInfos = new List<MopReward>();
    /// <summary>
    /// 有限的温泉角色组合
    /// </summary>
    private List<SpringCombinationState> _curSpringCombinationList = new List<SpringCombinationState>();
    /// <summary>
    /// 系统开启标志
    /// </summary>
    private bool _isHotSpringOpen;
    /// <summary>
    /// 温泉buffer列表
    /// </summary>
    private List<BuffInfo> _springBuffList = new List<BuffInfo>();
    /// <summary>
    /// 当前最大重复泡温泉次数
    /// </summary>
    private int _maxPlaySpringCombinationTimes;
    /// <summary>
    /// Whether a ticket shortfall may be covered with Soul; set only from the SoulHotspring VIP
    /// privilege.
    /// </summary>
    private bool _canCostSoulForTakingBath;
    /// <summary>
    /// Whether the Ten bath mode is allowed; set from the TakeTenBath VIP privilege and checked
    /// first for that mode in CanTakeBath.
    /// </summary>
    private bool _canTakeTenBath;

    /// <summary>
    /// Repeating one-second timer created when the system opens; Destroy cancels it and sets it to
    /// null.
    /// </summary>
    private TimerEvent _timerEvent;


    /// <summary>
    /// Every handler added here is removed again in Destroy, so the two lists must be kept in step
    /// when a subscription is added or dropped.
    /// </summary>
    public HotSpringMgr()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        Protocol p = net.Protocol;
        p.OnResSpringInfoMessage += ResSpringInfo;
        p.OnResEnterSpringMessage += ResEnterSpring;
        p.OnResSpringTimesMessage += ResSpringTimes;
        p.OnResRefreshLuckyCombinationsMessage += ResRefreshLuckyCombination;
        net.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.BuffMgr.OnGlobalBuffChangedEvent += OnGlobalBuffChanged;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }
    public event Callback<bool> OnTakingBathSuccessEvent;
    public event Callback OnTotalTakeBathTimesChangedEvent;
    public event Callback OnLuckyCombinationChangedEvent;
    public event Callback<BuffSystemType> OnSpaBuffExpiredEvent;
    public event Callback OnMaxPlaySpringCombinationTimesChangedEvent;
    public event Callback CanCostSoulForTakeBathStateChangedEvent;
    public event Callback CanTakeTenBathStateChangedEvent;
    public event Callback SpringTickEvent;

    /// <summary>
    /// 系统开启状态
    /// </summary>
    public bool IsHotSpringOpen
    {
        get
        {
            return _isHotSpringOpen;
        }
    }
    /// <summary>
    /// 当前温泉ID
    /// </summary>
    public int CurSpringId
    {
        // Changes made while IsTakingBath is true are ignored, so the spring id sent by
        // ReqEnterSpring stays in line with the spring whose combination state is updated on the
        // reply.
        get
        {
            return _curSpringId;
        }
        set
        {
            if (IsTakingBath)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Already in spring!");
                }
                return;
            }
            _curSpringId = value;
        }
    }
    /// <summary>
    /// 当前沐浴方式
    /// </summary>
    public TakeBathMode CurTakeBathMode
    {
        get
        {
            return _curTakeBathMode;
        }
    }
    /// <summary>
    /// 进入温泉总次数
    /// </summary>
    public int TotalTakeBathTimes
    {
        get
        {
            return _totalTakeBathTimes;
        }
        // Listeners are notified only when the value actually differs, so repeated server updates
        // with the same count raise no event.
        private set
        {
            if (_totalTakeBathTimes == value)
            {
                return;
            }
            _totalTakeBathTimes = value;
            if (OnTotalTakeBathTimesChangedEvent != null)
            {
                OnTotalTakeBathTimesChangedEvent();
            }
        }
    }
    /// <summary>
    /// 正在泡温泉标志
    /// </summary>
    public bool IsTakingBath
    {
        get
        {
            return _isTakingBath;
        }
        private set
        {
            _isTakingBath = value;
        }
    }
    /// <summary>
    /// 当前相遇的复刻列表
    /// </summary>
    public List<int> MetCharacterList
    {
        get
        {
            return _curMeetCharacterList;
        }
    }
    /// <summary>
    /// 获得奖励的信息
    /// </summary>
    public List<MopReward> RewardInfos
    {
        get
        {
            return _rewardInfos;
        }
    }
    /// <summary>
    /// 温泉Buff列表
    /// </summary>
    public List<BuffInfo> SpringBuffList
    {
        get
        {
            return _springBuffList;
        }
    }
    /// <summary>
    /// 当前具有温泉Buff
    /// </summary>
    public bool HasSpringBuff
    {
        get
        {
            bool hasNormalSpaBuff = false;
            bool hasSpecialSpaBuff = false;
            for (int i = 0; i < _springBuffList.Count; i++)
            {
                BuffSystemType type = (BuffSystemType)Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(_springBuffList[i].Id).Type;
                if (type == BuffSystemType.NormalSpaBuff)
                {
                    hasNormalSpaBuff = true;
                }
                else if (type == BuffSystemType.SpecialSpaBuff)
                {
                    hasSpecialSpaBuff = true;
                }
            }
            // This is true when a normal or a special spa buff is active.
            return hasNormalSpaBuff || hasSpecialSpaBuff;
        }
    }
    /// <summary>
    /// 是否可以用水晶补全沐浴票
    /// </summary>
    public bool CanCostSoulForTakingBath
    {
        get
        {
            return _canCostSoulForTakingBath;
        }
        private set
        {
            if (_canCostSoulForTakingBath == value)
            {
                return;
            }
            _canCostSoulForTakingBath = value;
            if (CanCostSoulForTakeBathStateChangedEvent != null)
            {
                CanCostSoulForTakeBathStateChangedEvent();
            }
        }
    }
    /// <summary>
    /// 最多重复进温泉次数
    /// </summary>
    public int MaxPlaySpringCombinationTimes
    {
        get
        {
            return _maxPlaySpringCombinationTimes;
        }
        private set
        {
            if (_maxPlaySpringCombinationTimes == value)
            {
                return;
            }
            _maxPlaySpringCombinationTimes = value;
            if (OnMaxPlaySpringCombinationTimesChangedEvent != null)
            {
                OnMaxPlaySpringCombinationTimesChangedEvent();
            }
        }
    }
    /// <summary>
    /// 是否可以直接选择10次沐浴
    /// </summary>
    public bool CanTakeTenBath
    {
        get
        {
            return _canTakeTenBath;
        }
        private set
        {
            if (_canTakeTenBath == value)
            {
                return;
            }
            _canTakeTenBath = value;
            if (CanTakeTenBathStateChangedEvent != null)
            {
                CanTakeTenBathStateChangedEvent();
            }
        }
    }

    /// <summary>
    /// Runs every second once the system is open; listeners get SpringTickEvent only while
    /// _isHotSpringOpen is true.
    /// </summary>
    private void OnSpringTick()
    {
        if (!_isHotSpringOpen)
        {
            return;
        }
        if (SpringTickEvent != null)
        {
            SpringTickEvent();
        }
    }

    /// <summary>
    /// The singleton null checks let teardown run when the network or game manager is already gone.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol p = net.Protocol;
            p.OnResSpringInfoMessage -= ResSpringInfo;
            p.OnResEnterSpringMessage -= ResEnterSpring;
            p.OnResSpringTimesMessage -= ResSpringTimes;
            p.OnResRefreshLuckyCombinationsMessage -= ResRefreshLuckyCombination;
            net.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.BuffMgr.OnGlobalBuffChangedEvent -= OnGlobalBuffChanged;
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
        // The timer exists only if CheckSystemOpen succeeded, so it can be null here.
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Only a first-time login resets the state. Rewards, met characters, combination states and
    /// buffs are then rebuilt from later server messages and buff events.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // A pending or active bath from an earlier session must not block new entries.
        _isTakingBath = false;
        _rewardInfos.Clear();
        _curMeetCharacterList.Clear();
        _curSpringCombinationList.Clear();
        _springBuffList.Clear();
    }
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // The system starts closed. It opens only through CheckSystemOpen, which runs here and
        // again on player level changes.
        _isHotSpringOpen = false;
        CheckSystemOpen();
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type == PlayerAttributeType.Level)
        {
            CheckSystemOpen();
        }
    }
    /// <summary>
    /// Unlocking happens at most once, because the early return on an open system stops later
    /// level-ups from creating a second timer.
    /// </summary>
    private void CheckSystemOpen()
    {
        if (_isHotSpringOpen)
        {
            return;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Example: if NeedPlayerLevel in setting 1 is 20, reaching level 20 opens the system,
        // while level 19 leaves it closed until the next level change.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel >= GetSpringSetting().NeedPlayerLevel)
        {
            _isHotSpringOpen = true;
            gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.HotSpring, true);
            // Added with a zero delay and a one-second unscaled interval, so the ticks keep
            // running when the game's time scale is changed.
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0.0f, OnSpringTick, 0, 1.0f, TimeType.Unscaled);
        }
    }

    /// <summary>
    /// Recomputes all three VIP-driven values. Each setter raises its change event only when its
    /// value actually moves.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        VipMgr mgr = Singleton<GameManager>.Instance.VipMgr;

        PrivilegeInfo info = mgr.GetVipInfo(PrivilegeID.SoulHotspring);
        CanCostSoulForTakingBath = info.IsFunctionOpen();

        info = mgr.GetVipInfo(PrivilegeID.HotspringGameTimes);
        // The +1 counts the first play on top of the VIP replay allowance. For example, a function
        // value of 2 gives 3 plays in all.
        MaxPlaySpringCombinationTimes = info.GetFunctionValue() + 1;

        info = mgr.GetVipInfo(PrivilegeID.TakeTenBath);
        CanTakeTenBath = info.IsFunctionOpen();
    }
    /// <summary>
    /// Only time-limited buff changes matter, since spa buffs are looked for only in
    /// TimeLimitedGlobalBuffList.
    /// </summary>
    private void OnGlobalBuffChanged(GlobalBuffUpdateType updateType, bool isTimeLimited)
    {
        if (!isTimeLimited)
        {
            return;
        }
        GlobalBuffManager gbMgr = Singleton<GameManager>.Instance.BuffMgr;
        // The changed buff is not passed in as an argument, so it is read from the buff manager's
        // last update state.
        BuffInfo buff = gbMgr.LastBuffUpdateState.buff;
        SystemBuffConfig buffCfg = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(buff.Id);
        if (buffCfg == null)
        {
            return;
        }
        BuffSystemType type = (BuffSystemType)buffCfg.Type;
        bool isSpringBuff = IsSpringBuff(type);
        if (!isSpringBuff)
        {
            return;
        }
        // The list is rebuilt from scratch rather than patched, so adds, refreshes and removals
        // all give the same result.
        UpdateSpringBuffList();
        // The expiry event carries the buff type, so listeners can tell whether the normal or the
        // special spa buff ended.
        if (updateType == GlobalBuffUpdateType.Remove && OnSpaBuffExpiredEvent != null)
        {
            OnSpaBuffExpiredEvent(type);
        }
    }

    private static bool IsSpringBuff(BuffSystemType type)
    {
        return type == BuffSystemType.SpecialSpaBuff || type == BuffSystemType.NormalSpaBuff;
    }
    /// <summary>
    /// Keeps only the NormalSpaBuff and SpecialSpaBuff entries of the global time-limited list, in
    /// their original order.
    /// </summary>
    private void UpdateSpringBuffList()
    {
        _springBuffList.Clear();
        List<BuffInfo> list = Singleton<GameManager>.Instance.BuffMgr.TimeLimitedGlobalBuffList;
        SystemBuffConfigs cfgs = Singleton<ConfigManager>.Instance.SystemBuff;
        for (int i = 0; i < list.Count; i++)
        {
            BuffInfo buff = list[i];
            SystemBuffConfig buffCfg = cfgs.GetConfigById(buff.Id);
            BuffSystemType type = (BuffSystemType)buffCfg.Type;
            if (IsSpringBuff(type))
            {
                _springBuffList.Add(buff);
            }
        }
    }

    /// <summary>
    /// Counts the ticket item named in the spring's config and returns 0 when the player has no
    /// such item or a count of zero or less.
    /// </summary>
    public int GetTicketsCount(int springId)
    {
        int count = 0;
        SpringConfig config = GetSpringConfig(springId);
        ItemInfo info = Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(config.Ticket);
        if (info != null && info.ItemCount > 0)
        {
            count = info.ItemCount;
        }
        return count;
    }

    /// <summary>
    /// The checks run in a fixed order and the first failure wins. For example, a Ten request
    /// without the VIP privilege returns VipNotEnough even when a bath is already in progress.
    /// </summary>
    private TakeBathResult CanTakeBath(int springId, TakeBathMode mode)
    {
        if (!_isHotSpringOpen)
        {
            return TakeBathResult.SystemLocked;
        }
        if (!CanTakeTenBath && mode == TakeBathMode.Ten)
        {
            return TakeBathResult.VipNotEnough;
        }
        if (IsTakingBath)
        {
            return TakeBathResult.AlreadyInSpa;
        }
        // Soul is considered only when tickets fall short. With enough tickets the Soul balance is
        // never checked.
        bool hasEnoughTicketsForBath = HasEnoughTicketsForBath(springId, mode);
        if (!hasEnoughTicketsForBath)
        {
            if (!CanCostSoulForTakingBath)
            {
                return TakeBathResult.NotEnoughTickets;
            }
            // The repeated CanCostSoulForTakingBath test always holds at this point, because the
            // false case has already returned.
            if (CanCostSoulForTakingBath && !HasEnoughSoulForBath(springId, mode))
            {
                return TakeBathResult.NotEnoughSoul;
            }
        }
        return TakeBathResult.Success;
    }
    /// <summary>
    /// 请求进入温泉
    /// </summary>
    /// <param name="mode">洗浴类型</param>
    public TakeBathResult EnterSpring(TakeBathMode mode)
    {
        // Validates against CurSpringId, so callers must set the spring before entering.
        TakeBathResult result = CanTakeBath(CurSpringId, mode);
        if (result == TakeBathResult.Success)
        {
            _curTakeBathMode = mode;
            // The flag is set before the server replies, to block a second request. It is cleared
            // by ExitSpring, by a failed reply or by a lock timeout on ReqEnterSpringMessage.
            IsTakingBath = true;
            ReqEnterSpring();
        }
        return result;
    }

    /// <summary>
    /// 判断门票是否足够
    /// </summary>
    /// <param name="springId"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public bool HasEnoughTicketsForBath(int springId, TakeBathMode mode)
    {
        // Normal mode needs one ticket, and Ten mode needs the VipTime value from spring setting
        // 1.
        int needTickets = mode == TakeBathMode.Normal ? 1 : GetSpringSetting().VipTime;
        int ticketCount = GetTicketsCount(springId);
        return ticketCount >= needTickets;
    }

    /// <summary>
    /// 当前体力是否足够
    /// </summary>
    /// <param name="springId"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public bool HasEnoughSoulForBath(int springId, TakeBathMode mode)
    {
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul >= GetSoulForBath(springId, mode);
    }

    /// <summary>
    /// 获取需要的体力
    /// </summary>
    /// <param name="springId"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public int GetSoulForBath(int springId, TakeBathMode mode)
    {
        SpringSetting setting = GetSpringSetting();
        // Only the missing tickets cost Soul. For example, with VipTime 10, 7 tickets held and
        // VipCost 5, a Ten bath lacks 3 tickets and costs 15 Soul.
        int soulCost = setting.VipCost * GetLackTicketsForBath(springId, mode);
        return soulCost;
    }
    /// <summary>
    /// 获取缺少的门票数
    /// </summary>
    /// <param name="springId"></param>
    /// <param name="mode"></param>
    public int GetLackTicketsForBath(int springId, TakeBathMode mode)
    {
        SpringSetting setting = GetSpringSetting();
        int hasTicketCount = GetTicketsCount(springId);
        int neededCount = mode == TakeBathMode.Normal ? 1 : setting.VipTime;
        // The result is never negative: holding more tickets than needed gives 0, and so
        // GetSoulForBath also gives 0.
        if (hasTicketCount < neededCount)
        {
            return neededCount - hasTicketCount;
        }
        return 0;
    }
    /// <summary>
    /// 出温泉
    /// </summary>
    public void ExitSpring()
    {
        // Only the local flag is cleared, and no message is sent to the server.
        if (!IsTakingBath)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Not in spring!");
            }
            return;
        }
        IsTakingBath = false;
    }
    /// <summary>
    /// 能否刷新温泉获取重复角色
    /// </summary>
    /// <returns></returns>
    public RefreshSpringCombinationResult CanRefreshSpringCombination()
    {
        // Both checks use the state of CurSpringId, which GetSpringCombinationState looks up in
        // the list last filled by InitSpringCombinationState.
        SpringCombinationState state = GetSpringCombinationState(CurSpringId);
        if (state.LeftTimes <= 0)
        {
            return RefreshSpringCombinationResult.RefreshTimesNotEnough;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Compares the player's Soul with ReplayCost, which the Info setter derived from
        // ReGameCost for the current refresh count.
        if (gameMgr.MainPlayer.PlayerInfo.Soul < state.ReplayCost)
        {
            return RefreshSpringCombinationResult.SoulNotEnough;
        }
        return RefreshSpringCombinationResult.Success;
    }

    /// <summary>
    /// 请求重复进温泉
    /// </summary>
    /// <returns></returns>
    public RefreshSpringCombinationResult ReqRefreshLuckyCombination()
    {
        RefreshSpringCombinationResult result = CanRefreshSpringCombination();
        if (result == RefreshSpringCombinationResult.Success)
        {
            ReqRefreshSpringMessage msg = new ReqRefreshSpringMessage();
            msg.SpringId = CurSpringId;
            // The reply, ResRefreshLuckyCombination, replaces every combination state and not only
            // the one for this spring.
            Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
        }
        return result;
    }

    private void ResRefreshLuckyCombination(Message msg)
    {
        ResRefreshLuckyCombinationsMessage receivedMsg = msg as ResRefreshLuckyCombinationsMessage;
        // The refresh reply carries the full combination list, so the same rebuild path as the
        // login info message is used.
        InitSpringCombinationState(receivedMsg.GetSpringCombinations());
    }
    /// <summary>
    /// 请求进入温泉
    /// </summary>
    private void ReqEnterSpring()
    {
        ReqEnterSpringMessage msg = new ReqEnterSpringMessage();
        msg.SpringId = CurSpringId;
        // The enum value is sent as an int, so Normal is 0 and Ten is 1 on the wire.
        msg.SpringTimeType = (int)_curTakeBathMode;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }
    /// <summary>
    /// 接收进入温泉
    /// </summary>
    /// <param name="msg"></param>
    private void ResEnterSpring(Message msg)
    {
        ResEnterSpringMessage infoMsg = msg as ResEnterSpringMessage;
        // A non-zero Msg is a server error. The bath flag is cleared, but the rest of the reply is
        // still processed below.
        if (infoMsg.Msg != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to enter spring, error: " + infoMsg.Msg);
            }
            ExitSpring();
        }

        // The cached reward list is replaced, not merged, so RewardInfos always reflects the most
        // recent reply.
        _rewardInfos = infoMsg.GetReward();
        for (int i = 0; i < _rewardInfos.Count; i++)
        {
            // Items inside each reward are ordered by ascending ItemId for display.
            _rewardInfos[i].GetRewardInfo().Sort(SortReward);
        }
        List<int> meetCharacterList = infoMsg.GetRoles();
        UpdateCurMeetCharacterList(meetCharacterList);
        UpdateSpringCombinationState(meetCharacterList);
        if (OnTakingBathSuccessEvent != null)
        {
            OnTakingBathSuccessEvent(infoMsg.CombinationReward == 1);
        }
    }

    private void UpdateCurMeetCharacterList(List<int> meetCharacterList)
    {
        _curMeetCharacterList.Clear();
        // Keeps at most the first SPA_ROLE_COUNT characters. For example, a reply with 5 roles
        // stores the first 3 and a reply with 2 stores both.
        for (int i = Mathf.Min(HotSpringMgr.SPA_ROLE_COUNT, meetCharacterList.Count), j = 0; j < i; j++)
        {
            _curMeetCharacterList.Add(meetCharacterList[j]);
        }
    }

    /// <summary>
    /// Orders by ItemId ascending. Equal ids still return 1, as the comparer has no branch that
    /// returns zero.
    /// </summary>
    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        return a.ItemId < b.ItemId ? -1 : 1;
    }
    /// <summary>
    /// 接收进入温泉次数
    /// </summary>
    /// <param name="msg"></param>
    private void ResSpringTimes(Message msg)
    {
        ResSpringTimesMessage infoMsg = msg as ResSpringTimesMessage;
        // Goes through the property setter, so OnTotalTakeBathTimesChangedEvent fires only on a
        // real change.
        TotalTakeBathTimes = infoMsg.Times;
    }
    /// <summary>
    /// 接收洗浴信息
    /// </summary>
    /// <param name="msg"></param>
    private void ResSpringInfo(Message msg)
    {
        ResSpringInfoMessage infoMsg = msg as ResSpringInfoMessage;
        // The info message sets both the total count and the full combination list in one step.
        TotalTakeBathTimes = infoMsg.SpringTimes;
        InitSpringCombinationState(infoMsg.GetSpringCombinations());
    }
    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        // A timed-out enter request would otherwise leave IsTakingBath true and block every later
        // EnterSpring with AlreadyInSpa.
        if (lockMsgInfo.MsgType == typeof(ReqEnterSpringMessage))
        {
            IsTakingBath = false;
        }
    }

    /// <summary>
    /// Each new state derives LeftTimes, ReplayCost and the reached flag in its Info setter, using
    /// MaxPlaySpringCombinationTimes as it stands at this moment.
    /// </summary>
    private void InitSpringCombinationState(List<SpringCombination> infoList)
    {
        _curSpringCombinationList.Clear();
        for (int i = 0; i < infoList.Count; i++)
        {
            SpringCombinationState state = new SpringCombinationState();
            state.Info = infoList[i];
            _curSpringCombinationList.Add(state);
        }
        if (OnLuckyCombinationChangedEvent != null)
        {
            OnLuckyCombinationChangedEvent();
        }
    }
    /// <summary>
    /// 获取温泉角色组合状态
    /// </summary>
    /// <param name="springId"></param>
    /// <returns></returns>
    public SpringCombinationState GetSpringCombinationState(int springId)
    {
        // A linear search that returns the first state matching springId. It returns null, with a
        // debug warning, when none matches.
        for (int i = 0; i < _curSpringCombinationList.Count; i++)
        {
            SpringCombinationState state = _curSpringCombinationList[i];
            if (state.Info.SpringId == springId)
            {
                return state;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find SpringCombinationState :{0}", springId));
        }
        return null;
    }

    /// <summary>
    /// 是否已经获得温泉幸运组合
    /// </summary>
    /// <param name="springId"></param>
    /// <returns></returns>
    public bool IsReachLuckyCombination(int springId)
    {
        // An unknown spring id gives false rather than an error, so callers cannot tell "not
        // reached" apart from "not found".
        for (int i = 0; i < _curSpringCombinationList.Count; i++)
        {
            SpringCombinationState state = _curSpringCombinationList[i];
            if (state.Info.SpringId == springId)
            {
                return state.IsReachLuckyCombination;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Invalid spring id {0}.", springId));
        }
        return false;
    }

    /// <summary>
    /// Only the state of the spring just entered is updated. States for other springs keep their
    /// progress unchanged.
    /// </summary>
    private void UpdateSpringCombinationState(List<int> meetCharacterList)
    {
        for (int i = 0; i < _curSpringCombinationList.Count; i++)
        {
            SpringCombinationState state = _curSpringCombinationList[i];
            if (state.Info.SpringId != CurSpringId)
            {
                continue;
            }
            state.UpdateMeetCharacter(meetCharacterList);
        }
    }
    /// <summary>
    /// 温泉重复相遇组合状态
    /// </summary>
    public class SpringCombinationState
    {
        /// <summary>
        /// Plays still left for this combination, worked out from MaxPlaySpringCombinationTimes and
        /// the server's refresh count.
        /// </summary>
        private int _leftTimes;
        private int _replayCost;
        private bool _isReachLuckyCombination;
        private SpringCombination _info;

        public int LeftTimes
        {
            get
            {
                return _leftTimes;
            }
        }
        /// <summary>
        /// 需要消耗的水晶数
        /// </summary>
        public int ReplayCost
        {
            get
            {
                return _replayCost;
            }
        }
        /// <summary>
        /// 复刻已集齐
        /// </summary>
        public bool IsReachLuckyCombination
        {
            get
            {
                return _isReachLuckyCombination;
            }
        }
        public SpringCombination Info
        {
            get
            {
                return _info;
            }
            // Setting Info recomputes every derived field. Example: RefreshNum 1 with all 4
            // required characters met counts 2 plays; with a maximum of 3 plays, LeftTimes becomes
            // 1.
            set
            {
                _info = value;
                int refreshNum = _info.RefreshNum;
                // A combination that is already complete counts one more play, on top of the
                // server's refresh count.
                int alreadyReplayCount = refreshNum;
                List<int> haveChar = _info.GetMeetCharacters();
                int needChar = GetSpringCombinationConfig(_info.CombinationId).Characters.Length;
                _isReachLuckyCombination = haveChar.Count == needChar;
                if (_isReachLuckyCombination)
                {
                    alreadyReplayCount++;
                }
                GameManager gameMgr = Singleton<GameManager>.Instance;
                // LeftTimes is computed once here. A later VIP change to the maximum is not
                // applied until the states are rebuilt.
                _leftTimes = gameMgr.HotSpringMgr.MaxPlaySpringCombinationTimes - alreadyReplayCount;

                _replayCost = 0;
                // A cost applies only while the refresh count is below the VIP privilege's
                // MaxValue. At or above it, ReplayCost stays 0.
                bool limited = refreshNum < gameMgr.VipMgr.GetVipInfo(PrivilegeID.HotspringGameTimes).MaxValue;
                if (limited)
                {
                    SpringSetting setting = GetSpringSetting();
                    // ReGameCost is indexed by refresh count. An index outside the array leaves
                    // the cost at 0 and logs only in debug builds.
                    if (refreshNum < 0 || refreshNum >= setting.ReGameCost.Length)
                    {
                        if (Global.DEBUG)
                        {
                            Debug.LogWarning(string.Format("Invalid refreshCount:{0}", refreshNum));
                        }
                    }
                    else
                    {
                        _replayCost = setting.ReGameCost[refreshNum];
                    }
                }
            }
        }

        /// <summary>
        /// Adds characters met on the latest bath to this combination's met list. A combination
        /// that is already complete is left untouched.
        /// </summary>
        public void UpdateMeetCharacter(List<int> characterList)
        {
            if (_isReachLuckyCombination)
            {
                return;
            }
            List<int> meetCharacterList = _info.GetMeetCharacters();
            SpringCombinationConfig config =
                HotSpringMgr.GetSpringCombinationConfig(_info.CombinationId);
            for (int i = 0; i < characterList.Count; i++)
            {
                int character = characterList[i];
                // A character counts only if the combination config contains it and it has not
                // been counted yet, so duplicates in the input add nothing.
                if (config.IsContainCharacter(character)
                    && !meetCharacterList.Contains(character))
                {
                    meetCharacterList.Add(character);
                }
            }
            // Completion means the met count equals the number of characters in the config.
            _isReachLuckyCombination = (meetCharacterList.Count == config.Characters.Length);
            if (_isReachLuckyCombination)
            {
                // Uses the same "refresh count plus one" rule as the Info setter for a completed
                // combination.
                int alreadyReplayCount = _info.RefreshNum + 1;
                _leftTimes = Singleton<GameManager>.Instance.HotSpringMgr.MaxPlaySpringCombinationTimes - alreadyReplayCount;
            }
        }
    }

    /// <summary>
    /// Every global spring setting is read from config id 1.
    /// </summary>
    public static SpringSetting GetSpringSetting()
    {
        return Singleton<ConfigManager>.Instance.SpringSetting.GetConfigById(1);
    }

    public static SpringConfig GetSpringConfig(int springId)
    {
        return Singleton<ConfigManager>.Instance.SpringConfig.GetConfigById(springId);
    }

    public static SpringCombinationConfig GetSpringCombinationConfig(int combinationId)
    {
        return Singleton<ConfigManager>.Instance.SpringCombinationConfig.GetConfigById(combinationId);
    }

    public static SystemBuffConfig GetSringBuffConfig(int buffId)
    {
        return Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(buffId);
    }
    /// <summary>
    /// 沐浴方式
    /// </summary>
    public enum TakeBathMode
    {
        /// <summary>
        /// Sent to the server as SpringTimeType. Normal needs one ticket, and Ten needs VipTime
        /// tickets along with the TakeTenBath privilege.
        /// </summary>
        Normal = 0,
        Ten = 1
    }
    /// <summary>
    /// 沐浴结果
    /// </summary>
    public enum TakeBathResult
    {
        /// <summary>
        /// Returned by EnterSpring; any value other than Success means no request was sent.
        /// </summary>
        Success = 0,
        SystemLocked = 1,
        AlreadyInSpa = 2,
        NotEnoughTickets = 3,
        NotEnoughSoul = 4,
        VipNotEnough = 5
    }

    /// <summary>
    /// Returned by ReqRefreshLuckyCombination; any value other than Success means no refresh
    /// request was sent.
    /// </summary>
    public enum RefreshSpringCombinationResult
    {
        Success = 0,
        SoulNotEnough = 1,
        RefreshTimesNotEnough = 2
    }
}

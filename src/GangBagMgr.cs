/*
 * Tracks gang bags on the client and decides whether the main player may give, receive or collect
 * health from them. Every bag in the gang is kept in the others list as a timed entry, and bags
 * the main player owns also go into the self list as the same instance. Alongside these it keeps a
 * cache of per-bag receive details, per-type give counts and the ids that pass the receive and
 * health checks. Protocol handlers, gang, building and camp manager events, and a timer registered
 * in Init feed these lists. Each change recomputes the claimable ids, resorts and raises events
 * for the UI, and Destroy undoes the subscriptions and cancels the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GangBagMgr : GameSystem
{
    /// <summary>
    /// Full-price rate in the per-ten-thousand units used by both discount fields; it is also the
    /// fallback whenever no activity or building discount applies.
    /// </summary>
    public const int BASE_DISCOUNT = 10000;

    public event Callback OnAllGangBagInfoChangedEvent;
    /// <summary>
    /// Raised with the list the bag belongs to, whether it was added, updated or removed, and the
    /// bag id. A bag the main player owns raises it once per list.
    /// </summary>
    public event Callback<GangBagTag, GangBagInfoChangeType, long> OnSingleGangBagInfoChangedEvent;
    public event Callback<long> OnGetGangBagGetInfoEvent;
    public event Callback<int, int> OnGetGangBagHealthRewardEvent;
    public event Callback<int> OnGetReceiveGangBagRewardEvent;
    public event Callback OnGangBagTickEvent;
    public event Callback OnCanGetGangBagChanged;
    public event Callback OnCanGetGangBagHealthChanged;
    public event Callback OnCanSendGangBagChanged;
    public event Callback OnGangBagDiscountChangeEvent;
    public event Callback<int> OnGangBagSendSuccssedEvent;

    private bool _canGetGangBag;
    /// <summary>
    /// True while at least one id sits in _canGetGangBagIdList. The setter fires
    /// OnCanGetGangBagChanged only on a real change, so repeated recomputes stay quiet.
    /// </summary>
    public bool CanGetGangBag
    {
        get { return _canGetGangBag; }
        private set
        {
            if( value == _canGetGangBag )
            {
                return;
            }

            _canGetGangBag = value;
            if( OnCanGetGangBagChanged != null )
            {
                OnCanGetGangBagChanged();
            }
        }
    }

    private bool _canGetGangBagHealth;
    public bool CanGetGangBagHealth
    {
        get { return _canGetGangBagHealth; }
        private set
        {
            if( value == _canGetGangBagHealth )
            {
                return;
            }

            _canGetGangBagHealth = value;
            if( OnCanGetGangBagHealthChanged != null )
            {
                OnCanGetGangBagHealthChanged();
            }
        }
    }

    /// <summary>
    /// Every bag in the gang, including the main player's own, sorted with receivable bags first
    /// and then by ascending id.
    /// </summary>
    private List<GangBagTimeInfo> _othersGangBagInfoList = new List<GangBagTimeInfo>();
    public List<GangBagTimeInfo> OthersGangBagInfoList { get { return _othersGangBagInfoList; } }
    
    /// <summary>
    /// Only bags owned by the main player, sorted with health-collectable bags first and then by
    /// id; entries are the same objects held in the others list.
    /// </summary>
    private List<GangBagTimeInfo> _selfGangBagInfoList = new List<GangBagTimeInfo>();
    public List<GangBagTimeInfo> SelfGangBagInfoList { get { return _selfGangBagInfoList; } }

    /// <summary>
    /// Cache of receive-detail replies, one per BagID, filled by ResViewGangBagReceiveDetailMessage
    /// and read by RequestGangBagGetInfo. It is cleared on login and on quitting the gang, but not
    /// by InitGangBag.
    /// </summary>
    private List<GangBagGetInfo> _gangBagGetInfoList = new List<GangBagGetInfo>();

    /// <summary>
    /// Per bag type give counts, where LastNum is how many more bags of that type may be given. The
    /// list is replaced wholesale by InitGangBag, UpdateGivedBagList and ResGangBagGiveInfosMsg,
    /// and decremented locally in UpdateSelfGangBagTimeInfo.
    /// </summary>
    private List<GangBagGiveInfo> _givedGangBagList = new List<GangBagGiveInfo>();

    /// <summary>
    /// Ids whose last IsCanReceiveGangBag check returned Success; kept free of duplicates by the
    /// Contains checks in UpdateCanGetGangBag.
    /// </summary>
    private List<long> _canGetGangBagIdList = new List<long>();

    /// <summary>
    /// Ids of own bags whose last IsCanReceiveHealth check returned Success.
    /// </summary>
    private List<long> _canGetGangBagHealthIdList = new List<long>();

    /// <summary>
    /// 活动红包折扣 
    /// 万分比
    /// </summary>
    private int _activityDiscountNum = BASE_DISCOUNT;
    /// <summary>
    /// Changing either rate recomputes DiscountNum from both, each scaled by
    /// Global.INT_TO_FLOAT_FACTOR, so the combined multiplier always reflects the latest pair.
    /// </summary>
    public int ActivityDiscountNum
    {
        get
        {
            return _activityDiscountNum;
        }
        private set
        {
            if(_activityDiscountNum == value)
            {
                return;
            }
            _activityDiscountNum = value;
            DiscountNum = _buildDiscountNum * Global.INT_TO_FLOAT_FACTOR * ActivityDiscountNum * Global.INT_TO_FLOAT_FACTOR;
        }
    }
    /// <summary>
    /// 帮会建筑红包折扣 
    /// 万分比
    /// </summary>
    private int _buildDiscountNum = BASE_DISCOUNT;
    public int BuildDiscountNum
    {
        get
        {
            return _buildDiscountNum;
        }
        private set
        {
            if (_buildDiscountNum == value)
            {
                return;
            }
            _buildDiscountNum = value;
            DiscountNum = _buildDiscountNum * Global.INT_TO_FLOAT_FACTOR * ActivityDiscountNum * Global.INT_TO_FLOAT_FACTOR;
        }
    }

    /// <summary>
    /// Combined multiplier applied to a bag's SoulCost in IsCanGiveGangBag; 1.0 means full price.
    /// The setter raises OnGangBagDiscountChangeEvent only when the product actually changes.
    /// </summary>
    private float _discountNum = 1.0f;
    public float DiscountNum
    {
        get
        {
            return _discountNum;
        }
        private set
        {
            if (_discountNum == value)
            {
                return;
            }
            _discountNum = value;
            if (OnGangBagDiscountChangeEvent != null)
            {
                OnGangBagDiscountChangeEvent();
            }
        }
    }

    private TimerEvent _timer;

    /// <summary>
    /// Handlers must be attached before any server reply arrives. The timer handle is kept so
    /// Destroy can cancel it.
    /// </summary>
    public override void Init()
    {
        SubscribeEvent();

        // OnTick runs on unscaled time, so bag countdowns keep going when the game's time scale is
        // changed.
        _timer = TimerEventMgr.Instance.Add(0, OnTick, 0, 1f, TimeType.Unscaled);
    }

    /// <summary>
    /// Only a fresh login wipes state. Backing fields are assigned directly, so none of the change
    /// events fire during the reset.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if(!isInit)
        {
            return;
        }

        // Fresh state is then rebuilt when the gang manager raises its detail change and
        // InitGangBag runs.
        _othersGangBagInfoList.Clear();
        _selfGangBagInfoList.Clear();
        _gangBagGetInfoList.Clear();
        _givedGangBagList.Clear();
        _canGetGangBagIdList.Clear();
        _canGetGangBagHealthIdList.Clear();
        _canGetGangBag = false;
        _canGetGangBagHealth = false;
        _activityDiscountNum = BASE_DISCOUNT;
        _buildDiscountNum = BASE_DISCOUNT;
        _discountNum = 1.0f;
    }

    /// <summary>
    /// The singleton null checks let this run during shutdown, when the network or timer manager
    /// may already be gone.
    /// </summary>
    public override void Destroy()
    {
        UnsubscribeEvent();
        if( TimerEventMgr.Instance != null )
        {
            TimerEventMgr.Instance.Cancel( _timer );
            _timer = null;
        }
    }

    private void SubscribeEvent()
    {
        Protocol protocol = UnityNetWork.Instance.Protocol;
        // 赠送红包回复
        protocol.OnResGiveGangBagMessage += ResGiveGangBagMessage;
        // 收取红包回复
        protocol.OnResReceiveGangBagMessage += ResReceiveGangBagMessage;
        // 查看红包领取详情回复
        protocol.OnResViewGangBagReceiveDetailMessage += ResViewGangBagReceiveDetailMessage;
        // 红包信息推送
        protocol.OnResGangBagInfoMessage += ResGangBagInfoMessage;
        // 收取红包发财回复
        protocol.OnResReceiveGangBagHealthMessage += ResReceiveGangBagHealthMessage;

        // This reply replaces the give counts and drives OnCanSendGangBagChanged.
        protocol.OnResGangBagGiveInfosMessage += ResGangBagGiveInfosMsg;

        GameManager gameMgr = GameManager.Instance;
        GangManager gangMgr = gameMgr.GangMgr;

        // 帮会Detail变化事件
        gangMgr.OnGangDetailChangeEvent += InitGangBag;

        // A change in the player's own gang info reloads the give counts from SelfActivityInfo.
        gangMgr.OnSelfInfoChangedEvent += UpdateGivedBagList;
        // 退出帮会事件
        gangMgr.OnQuitGangEvent += OnQuitGang;

        // Building privilege and camp activity changes feed the two discount rates that make up
        // DiscountNum.
        gameMgr.GangBuildMgr.OnBuildPrivilegeChangeEvent += OnBuildPrivilegeChange;

        CampMgr campMgr = gameMgr.CampMgr;
        campMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        campMgr.OnActivityChangeEvent += OnActivityChange;
    }

    private void UnsubscribeEvent()
    {
        UnityNetWork unityNetWork = UnityNetWork.Instance;
        if( unityNetWork != null )
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResGiveGangBagMessage -= ResGiveGangBagMessage;
            protocol.OnResReceiveGangBagMessage -= ResReceiveGangBagMessage;
            protocol.OnResViewGangBagReceiveDetailMessage -= ResViewGangBagReceiveDetailMessage;
            protocol.OnResGangBagInfoMessage -= ResGangBagInfoMessage;
            protocol.OnResReceiveGangBagHealthMessage -= ResReceiveGangBagHealthMessage;
            protocol.OnResGangBagGiveInfosMessage -= ResGangBagGiveInfosMsg;
        }

        GameManager gameMgr = GameManager.Instance;
        if( gameMgr != null )
        {
            // 帮会Detail变化事件
            gameMgr.GangMgr.OnGangDetailChangeEvent -= InitGangBag;
            gameMgr.GangMgr.OnSelfInfoChangedEvent -= UpdateGivedBagList;
            // 退出帮会事件
            gameMgr.GangMgr.OnQuitGangEvent -= OnQuitGang;

            gameMgr.GangBuildMgr.OnBuildPrivilegeChangeEvent -= OnBuildPrivilegeChange;

            gameMgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            gameMgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
        }
    }

    private void OnTick()
    {
        GangBagTick();
    }

    /// <summary>
    /// Counts down only entries that still have time left; expired entries stay in the lists until
    /// a server push with no surplus time removes them.
    /// </summary>
    private void GangBagTick()
    {
        bool valueChanged = false;
        // 计时
        for( int i = 0; i < _othersGangBagInfoList.Count; i++ )
        {
            GangBagTimeInfo info = _othersGangBagInfoList[i];
            if( info.BagRemainTime > 0 )
            {
                info.Update();
                valueChanged = true;
            }
        }
        for( int i = 0; i < _selfGangBagInfoList.Count; i++ )
        {
            GangBagTimeInfo info = _selfGangBagInfoList[i];
            if( info.BagRemainTime > 0 )
            {
                info.Update();
                valueChanged = true;
            }
        }
        // Once every bag has run out, no tick event is raised, so listeners are not refreshed
        // every second for nothing.
        if( valueChanged && OnGangBagTickEvent != null )
        {
            OnGangBagTickEvent();
        }
    }

    // 帮会大包数据初始化
    private void InitGangBag()
    {
        // A full rebuild from the gang detail: both lists and claimable id sets are emptied first
        // so no stale bag survives.
        _othersGangBagInfoList.Clear();
        _selfGangBagInfoList.Clear();
        _canGetGangBagIdList.Clear();
        _canGetGangBagHealthIdList.Clear();
        GangManager gangMgr = GameManager.Instance.GangMgr;
        long mainPLayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        List<GangBagInfo> bagList = gangMgr.GangDetail.GetBags();
        for( int i = 0; i < bagList.Count; i++ )
        {
            // One GangBagTimeInfo per server bag, shared by both lists when the main player owns
            // it.
            GangBagTimeInfo info = new GangBagTimeInfo( bagList[i] );
            // 自己发的红包
            if( mainPLayerId == info.BagInfo.Owner )
            {
                _selfGangBagInfoList.Add( info );
                // Each bag must already be in its list before its claim state is computed, because
                // the checks look the bag up by id in that list and would otherwise report
                // GangBagNotExist.
                UpdateCanGetGangBagHealth( GangBagInfoChangeType.Add, info.BagId );
            }
            // 其他人红包全部可以领取
            _othersGangBagInfoList.Add( info );
            // Every bag, own ones included, goes into the others list and is checked for
            // receiving.
            UpdateCanGetGangBag( GangBagInfoChangeType.Add, info.BagId );
        }
        // 按可领取大包和ID排序
        _selfGangBagInfoList.Sort( SortBagTimeInfoHealth );
        // Sorting happens after all ids are evaluated, once per list, rather than after every
        // insert.
        _othersGangBagInfoList.Sort( SortBagTimeInfoReceive );
        // 更新已分派大包Count
        _givedGangBagList = gangMgr.SelfActivityInfo.GetGangBagGiveInfos();
        // 大包初始化完成回调
        if( OnAllGangBagInfoChangedEvent != null )
        {
            OnAllGangBagInfoChangedEvent();
        }
    }

    // 更新可领取礼包状态
    private void UpdateCanGetGangBag( GangBagInfoChangeType type, long bagId )
    {
        // Remove drops the id outright. Add and Update rerun IsCanReceiveGangBag, so an updated
        // bag that became unclaimable is dropped as well. The flag is then recomputed from the
        // list size.
        if( type == GangBagInfoChangeType.Remove )
        {
            if( _canGetGangBagIdList.Contains( bagId ) )
            {
                _canGetGangBagIdList.Remove( bagId );
            }
        }
        else
        {
            GangBagGetBagResult result = IsCanReceiveGangBag( bagId );
            if( result == GangBagGetBagResult.Success )
            {
                if( !_canGetGangBagIdList.Contains( bagId ) )
                {
                    _canGetGangBagIdList.Add( bagId );
                }
            }
            else
            {
                if( _canGetGangBagIdList.Contains( bagId ) )
                {
                    _canGetGangBagIdList.Remove( bagId );
                }
            }
        }
        CanGetGangBag = _canGetGangBagIdList.Count > 0;
    }

    /// <summary>
    /// Same scheme as UpdateCanGetGangBag but for collecting health from own bags, judged by
    /// IsCanReceiveHealth against the self list.
    /// </summary>
    private void UpdateCanGetGangBagHealth( GangBagInfoChangeType type, long bagId )
    {
        if( type == GangBagInfoChangeType.Remove )
        {
            if( _canGetGangBagHealthIdList.Contains( bagId ) )
            {
                _canGetGangBagHealthIdList.Remove( bagId );
            }
        }
        else
        {
            GangBagGetHealthResult result = IsCanReceiveHealth( bagId );
            if( result == GangBagGetHealthResult.Success )
            {
                if( !_canGetGangBagHealthIdList.Contains( bagId ) )
                {
                    _canGetGangBagHealthIdList.Add( bagId );
                }
            }
            else
            {
                if( _canGetGangBagHealthIdList.Contains( bagId ) )
                {
                    _canGetGangBagHealthIdList.Remove( bagId );
                }
            }
        }
        CanGetGangBagHealth = _canGetGangBagHealthIdList.Count > 0;
    }

    // 退出帮会
    private void OnQuitGang( long gangId )
    {
        // Unlike OnLogin, the flags go through their setters, so UI listening to
        // OnCanGetGangBagChanged and OnCanGetGangBagHealthChanged is told the red dots are gone.
        // The discount rates are kept.
        _othersGangBagInfoList.Clear();
        _selfGangBagInfoList.Clear();
        _gangBagGetInfoList.Clear();
        _givedGangBagList.Clear();
        _canGetGangBagIdList.Clear();
        _canGetGangBagHealthIdList.Clear();
        CanGetGangBag = false;
        CanGetGangBagHealth = false;
    }

    /// <summary>
    /// Reloads the per-type give counts whenever the player's gang info changes and tells listeners
    /// the give options may differ.
    /// </summary>
    private void UpdateGivedBagList()
    {
        GangManager gangMgr = GameManager.Instance.GangMgr;
        _givedGangBagList = gangMgr.SelfActivityInfo.GetGangBagGiveInfos();
        // 帮会成员信息发生变化，可能会影响赠送红包功能
        if( OnCanSendGangBagChanged != null )
        {
            OnCanSendGangBagChanged();
        }
    }

    /// <summary>
    /// Any tag other than OthersGangBag is looked up in the self list.
    /// </summary>
    public GangBagTimeInfo GetGangBagTimeInfo( long id, GangBagTag tag )
    {
        if( tag == GangBagTag.OthersGangBag )
        {
            return GetOthersGangBagTimeInfoById( id );
        }
        else
        {
            return GetSelfGangBagTimeInfoById( id );
        }
    }

    /// <summary>
    /// Linear search by id. In debug builds a miss is logged as a warning, so callers that expect
    /// misses should use the index variant.
    /// </summary>
    private GangBagTimeInfo GetOthersGangBagTimeInfoById( long id )
    {
        for( int i = 0; i < _othersGangBagInfoList.Count; i++ )
        {
            if( _othersGangBagInfoList[i].BagId == id )
            {
                return _othersGangBagInfoList[i];
            }
        }
        if( Global.DEBUG )
        {
            Debug.LogWarning( string.Format( "Cannot find otherGangBag, id: {0}", id ) );
        }
        return null;
    }

    /// <summary>
    /// Returns -1 without logging when the bag is absent; used by the upsert helpers to choose
    /// between add and overwrite.
    /// </summary>
    private int GetOthersGangBagTimeInfoIndexById( long id )
    {
        for( int i = 0; i < _othersGangBagInfoList.Count; i++ )
        {
            if( _othersGangBagInfoList[i].BagId == id )
            {
                return i;
            }
        }
        return -1;
    }

    private GangBagTimeInfo GetSelfGangBagTimeInfoById( long id )
    {
        for( int i = 0; i < _selfGangBagInfoList.Count; i++ )
        {
            if( _selfGangBagInfoList[i].BagId == id )
            {
                return _selfGangBagInfoList[i];
            }
        }
        if( Global.DEBUG )
        {
            Debug.LogWarning( string.Format( "Cannot find self gang bag time info, BagId: {0}", id ) );
        }
        return null;
    }

    private int GetSelfGangBagTimeInfoIndexById( long id )
    {
        for( int i = 0; i < _selfGangBagInfoList.Count; i++ )
        {
            if( _selfGangBagInfoList[i].BagId == id )
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Both paths end in OnGetGangBagGetInfoEvent with the bag id. With a valid cached entry it
    /// fires at once; otherwise it fires after the server reply is stored.
    /// </summary>
    public void RequestGangBagGetInfo( long bagId )
    {
        GangBagGetInfo info = FindGangBagGetInfoById( bagId );
        // 如果没有則发
        if( info == null || !info.IsInfoValid() )
        {
            ReqViewGangBagReceiveDetailMessage( bagId );
        }
        else
        {
            // 有缓存则直接通知
            if( OnGetGangBagGetInfoEvent != null )
            {
                OnGetGangBagGetInfoEvent( bagId );
            }
        }
    }

    /// <summary>
    /// Returns the cached detail entry or null; the caller decides validity through IsInfoValid.
    /// </summary>
    public GangBagGetInfo FindGangBagGetInfoById( long id )
    {
        for( int i = 0; i < _gangBagGetInfoList.Count; i++ )
        {
            if( _gangBagGetInfoList[i].BagID == id )
            {
                return _gangBagGetInfoList[i];
            }
        }
        return null;
    }

    public int FindGangBagGetInfoIndexById( long id )
    {
        for( int i = 0; i < _gangBagGetInfoList.Count; i++ )
        {
            if( _gangBagGetInfoList[i].BagID == id )
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Validates locally first and only sends the request on Success, returning the failure reason
    /// to the caller otherwise. The gold reward comes back later through
    /// OnGetReceiveGangBagRewardEvent.
    /// </summary>
    public GangBagGetBagResult RequestReceiveGangBag( long bagId )
    {
        GangBagGetBagResult result = IsCanReceiveGangBag( bagId );
        if( result == GangBagGetBagResult.Success )
        {
            ReqReceiveGangBagMessage( bagId );
        }
        return result;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins: bag missing, already received, no
    /// copies left, time expired, then the quit-gang penalty. For example, an expired bag that the
    /// player already received reports AlreadyGetGangBag.
    /// </summary>
    public GangBagGetBagResult IsCanReceiveGangBag( long bagId )
    {
        GangBagTimeInfo info = GetGangBagTimeInfo( bagId, GangBagTag.OthersGangBag );
        if( info == null )
        {
            return GangBagGetBagResult.GangBagNotExist;
        }
        // Received is treated as a flag where any non-zero value means the main player has already
        // taken a copy.
        if( info.BagInfo.Received != 0 )
        {
            return GangBagGetBagResult.AlreadyGetGangBag;
        }
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById( info.BagInfo.Type );
        // ReceivedCopy is compared against the configured BagCopy for the bag type; reaching it
        // means the bag has run out.
        if( info.BagInfo.ReceivedCopy >= config.BagCopy )
        {
            return GangBagGetBagResult.NoGangBagCopy;
        }
        if( info.BagRemainTime <= 0 )
        {
            return GangBagGetBagResult.NoTimeLeft;
        }
        // The quit-gang penalty only applies to bags owned by someone else; the owner can still
        // receive from their own bag.
        long mainPLayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        if( mainPLayerId != info.BagInfo.Owner )
        {
            GangMemberSelfInfo selfActivityInfo = GameManager.Instance.GangMgr.SelfActivityInfo;
            if( selfActivityInfo.ExitGangCanReceiveGangBag == 0 )
            {
                return GangBagGetBagResult.QuitGangTimePenalty;
            }
        }
        return GangBagGetBagResult.Success;
    }

    /// <summary>
    /// True when the current VIP level is at least the level configured for the bag type.
    /// </summary>
    public static bool CheckGangBagVipLv( int bagType )
    {
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById( bagType );
        if( GameManager.Instance.VipMgr.CurVipLv < config.VipLevel )
        {
            return false;
        }
        return true;
    }

    public static int GetGangBagVipLv( int bagType )
    {
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById(bagType);
        return config.VipLevel;
    }

    /// <summary>
    /// Sends the give request only when IsCanGiveGangBag returns Success; success is reported later
    /// through OnGangBagSendSuccssedEvent with the bag type.
    /// </summary>
    public GangBagGiveBagResult RequestGiveGangBag( int bagType )
    {
        GangBagGiveBagResult result = IsCanGiveGangBag( bagType );
        if( result == GangBagGiveBagResult.Success )
        {
            ReqGiveGangBagMessage( bagType );
        }
        return result;
    }

    public GangBagGiveBagResult IsCanGiveGangBag( int bagType )
    {
        // A type missing from the give counts fails the same way as one with LastNum at zero.
        bool checkGangBagCount = CheckGangBagCount(bagType);
        if(!checkGangBagCount)
        {
            return GangBagGiveBagResult.AlreadySendBagType;
        }
        GangBagConfig config = ConfigManager.Instance.GangBagConfig.GetConfigById( bagType );
        int mySoul = GameManager.Instance.MainPlayer.PlayerInfo.Soul;
        // Cost after discount, rounded to an int. For example, SoulCost 200 with DiscountNum 0.8
        // gives 160, so a player with 159 soul gets NotEnoughSoul.
        int totalCost = MathUtil.RoundToInt(config.SoulCost * DiscountNum); // 减价后的魂比
        if( mySoul < totalCost )
        {
            return GangBagGiveBagResult.NotEnoughSoul;
        }
        return GangBagGiveBagResult.Success;
    }

    /// <summary>
    /// Same validate-then-send pattern for collecting health from one of the player's own bags; the
    /// reward arrives through OnGetGangBagHealthRewardEvent.
    /// </summary>
    public GangBagGetHealthResult RequestReceiveGangBagHealth( long bagId )
    {
        GangBagGetHealthResult result = IsCanReceiveHealth( bagId );
        if( result == GangBagGetHealthResult.Success )
        {
            ReqReceiveGangBagHealthMessage( bagId );
        }
        return result;
    }

    /// <summary>
    /// 按照收取成功和大包ID排序
    /// </summary>
    private static int SortBagTimeInfoHealth( GangBagTimeInfo a, GangBagTimeInfo b )
    {
        // Comparer for the self list. Collectable bags come before others, and within each group
        // the lower id comes first. For example, ids 9 (collectable), 4 and 6 sort as 9, 4, 6.
        bool aCanReceive = ReceiveHealthResult( a ) == GangBagGetHealthResult.Success;
        bool bCanReceive = ReceiveHealthResult( b ) == GangBagGetHealthResult.Success;
        if( aCanReceive && bCanReceive )
        {
            return a.BagId < b.BagId ? -1 : 1;
        }
        else if( aCanReceive || bCanReceive )
        {
            return aCanReceive ? -1 : 1;
        }
        else
        {
            return a.BagId < b.BagId ? -1 : 1;
        }
    }

    /// <summary>
    /// 按照收取成功和大包ID排序
    /// </summary>
    private static int SortBagTimeInfoReceive( GangBagTimeInfo a, GangBagTimeInfo b )
    {
        // Being static, this comparer reaches the manager through GameManager, and every
        // comparison reruns IsCanReceiveGangBag, which includes a linear search of the others
        // list.
        GangBagMgr gangBagMgr = GameManager.Instance.GangMgr.GangBagMgr;
        bool aCanReceive = gangBagMgr.IsCanReceiveGangBag( a.BagId ) == GangBagGetBagResult.Success;
        bool bCanReceive = gangBagMgr.IsCanReceiveGangBag( b.BagId ) == GangBagGetBagResult.Success;
        // For example, ids 5 and 7 receivable and 3 not sort as 5, 7, 3.
        if( aCanReceive && bCanReceive )
        {
            return a.BagId < b.BagId ? -1 : 1;
        }
        else if( aCanReceive || bCanReceive )
        {
            return aCanReceive ? -1 : 1;
        }
        else
        {
            return a.BagId < b.BagId ? -1 : 1;
        }
    }

    /// <summary>
    /// Looks up the self list only, so bags the main player does not own always report
    /// GangBagNotExist.
    /// </summary>
    public GangBagGetHealthResult IsCanReceiveHealth( long bagId )
    {
        GangBagTimeInfo info = GetGangBagTimeInfo( bagId, GangBagTag.SelfGangBag );
        if( info == null )
        {
            return GangBagGetHealthResult.GangBagNotExist;
        }
        return ReceiveHealthResult( info );
    }

    // 收取红包发财成功和失败原因的统一判断
    private static GangBagGetHealthResult ReceiveHealthResult( GangBagTimeInfo info )
    {
        // OwnerCanReceiveHealthCopy <= 0 时无法收取
        if( info.BagInfo.OwnerCanReceiveHealthCopy <= 0 )
        {
            return GangBagGetHealthResult.NoHealthCanGet;
        }
        // 红包到期则红包发财无法收取
        if( info.BagRemainTime <= 0 )
        {
            return GangBagGetHealthResult.NoTimeLeft;
        }
        // Checked in order: the owner's remaining health copies, then the bag's remaining time.
        return GangBagGetHealthResult.Success;
    }

    /// <summary>
    /// Only checks that the bag is known locally before asking the server about it.
    /// </summary>
    public GangBagRequestResult RequestGangBagInfo( long bagId )
    {
        GangBagTimeInfo timeInfo = GetGangBagTimeInfo( bagId, GangBagTag.OthersGangBag );
        if( timeInfo == null )
        {
            return GangBagRequestResult.GangBagNotExist;
        }
        ReqGangBagInfoMessage( bagId );
        return GangBagRequestResult.Success;
    }

    private void ReqGangBagInfoMessage( long bagId )
    {
        ReqGangBagInfoMessage req = new ReqGangBagInfoMessage();
        req.BagId = bagId;
        UnityNetWork.Instance.SendMessage( req, false );
    }

    private void ReqGiveGangBagMessage( int type )
    {
        ReqGiveGangBagMessage req = new ReqGiveGangBagMessage();
        req.Type = type;
        UnityNetWork.Instance.SendMessage( req, false );
    }

    private void ReqReceiveGangBagHealthMessage( long bagId )
    {
        ReqReceiveGangBagHealthMessage req = new ReqReceiveGangBagHealthMessage();
        req.BagId = bagId;
        UnityNetWork.Instance.SendMessage( req, false );
    }

    private void ReqReceiveGangBagMessage( long bagId )
    {
        ReqReceiveGangBagMessage req = new ReqReceiveGangBagMessage();
        req.BagId = bagId;
        UnityNetWork.Instance.SendMessage( req, false );
    }

    private void ReqViewGangBagReceiveDetailMessage( long bagId )
    {
        ReqViewGangBagReceiveDetailMessage req = new ReqViewGangBagReceiveDetailMessage();
        req.BagId = bagId;
        UnityNetWork.Instance.SendMessage( req, false );
    }

    /// <summary>
    /// On failure, the error is routed through ErrorMgr with the give operation type. Neither
    /// branch touches the lists. The local give count drops only when the new bag itself arrives
    /// through ResGangBagInfoMessage.
    /// </summary>
    private void ResGiveGangBagMessage( Message msg )
    {
        ResGiveGangBagMessage res = msg as ResGiveGangBagMessage;
        if( res.Res != (int)ErrorCodeId.Succeed )
        {
            ErrorMgr mgr = GameManager.Instance.ErrorMgr;
            mgr.SendErrorEvent(SystemType.GangBag, (int)GangBagOperationType.GiveGangBag, (int)res.Res);
        }
        else if(OnGangBagSendSuccssedEvent != null)
        {
            OnGangBagSendSuccssedEvent(res.BagType);
        }
    }

    /// <summary>
    /// Reports only the gold amount. The bag's received state and copy count change when the server
    /// pushes updated bag info.
    /// </summary>
    private void ResReceiveGangBagMessage( Message msg )
    {
        ResReceiveGangBagMessage res = msg as ResReceiveGangBagMessage;
        if( res.Res == (int)ErrorCodeId.Succeed )
        {
            int goldValue = res.Gold; 
            if( OnGetReceiveGangBagRewardEvent != null )
            {
                OnGetReceiveGangBagRewardEvent(goldValue);
            }
        }
        else
        {
            ErrorMgr mgr = GameManager.Instance.ErrorMgr;
            mgr.SendErrorEvent(SystemType.GangBag, (int)GangBagOperationType.GetGangBag, (int)res.Res);
        }
    }

    /// <summary>
    /// The reply's Owner decides which list the bag is looked up in, and that list's tag is stored
    /// with a new cache entry.
    /// </summary>
    private void ResViewGangBagReceiveDetailMessage( Message msg )
    {
        ResViewGangBagReceiveDetailMessage res = msg as ResViewGangBagReceiveDetailMessage;
        long mainPLayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        GangBagTimeInfo timeInfo;
        GangBagTag tag;
        if( mainPLayerId == res.Owner )
        {
            timeInfo = GetSelfGangBagTimeInfoById( res.BagId );
            tag = GangBagTag.SelfGangBag;
        }
        else
        {
            timeInfo = GetOthersGangBagTimeInfoById( res.BagId );
            tag = GangBagTag.OthersGangBag;
        }
        // A reply for a bag no longer held locally is dropped, and no event is raised for it.
        if( timeInfo == null )
        {
            return;
        }
        int index = FindGangBagGetInfoIndexById( res.BagId );
        // 存在则覆盖，不存在则添加
        if( index == -1 )
        {
            GangBagGetInfo addInfo = new GangBagGetInfo( timeInfo, tag, res.GetReceiveInfos() );
            _gangBagGetInfoList.Add( addInfo );
        }
        else
        {
            // An existing entry keeps its original time info and tag; only the receive list is
            // replaced.
            GangBagGetInfo updateInfo = _gangBagGetInfoList[index];
            updateInfo.InfoList = res.GetReceiveInfos();
        }
        // 信息初始化成功回调
        if( OnGetGangBagGetInfoEvent != null )
        {
            OnGetGangBagGetInfoEvent( res.BagId );
        }
    }

    /// <summary>
    /// Server push for a single bag. No surplus time means the bag is gone, otherwise it is
    /// inserted or overwritten. An own bag is handled in the self list first and then in the others
    /// list.
    /// </summary>
    private void ResGangBagInfoMessage( Message msg )
    {
        ResGangBagInfoMessage res = msg as ResGangBagInfoMessage;
        GangBagInfo bagInfo = res.Bag;
        long mainPLayerId = GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
        bool isSelf = (mainPLayerId == bagInfo.Owner);
        // 添加或者更新信息
        if( bagInfo.SurplusTime <= 0 )
        {
            if( isSelf )
            {
                RemoveSelfBagTimeInfo( bagInfo.BagId );
            }
            RemoveOtherBagTimeInfo( bagInfo.BagId );
        }
        else
        {
            // One new entry is shared by both lists, matching how InitGangBag builds them.
            GangBagTimeInfo timeInfo = new GangBagTimeInfo( bagInfo );
            if( isSelf )
            {
                UpdateSelfGangBagTimeInfo( timeInfo );
            }
            UpdateOtherGangBagTimeInfo( timeInfo );
        }
    }

    /// <summary>
    /// Drops the bag from the others list and from the receivable ids, then raises a Remove event.
    /// Nothing happens if the bag is unknown.
    /// </summary>
    private void RemoveOtherBagTimeInfo( long bagId )
    {
        GangBagTimeInfo info = GetOthersGangBagTimeInfoById( bagId );
        if( info == null )
        {
            return;
        }
        _othersGangBagInfoList.Remove( info );
        UpdateCanGetGangBag( GangBagInfoChangeType.Remove, bagId );
        if( OnSingleGangBagInfoChangedEvent != null )
        {
            OnSingleGangBagInfoChangedEvent( GangBagTag.OthersGangBag, GangBagInfoChangeType.Remove, bagId );
        }
    }

    /// <summary>
    /// Self-list counterpart of RemoveOtherBagTimeInfo, clearing the health-collectable id instead.
    /// </summary>
    private void RemoveSelfBagTimeInfo( long bagId )
    {
        GangBagTimeInfo info = GetSelfGangBagTimeInfoById( bagId );
        if( info == null )
        {
            return;
        }
        _selfGangBagInfoList.Remove( info );
        UpdateCanGetGangBagHealth( GangBagInfoChangeType.Remove, bagId );
        if( OnSingleGangBagInfoChangedEvent != null )
        {
            OnSingleGangBagInfoChangedEvent( GangBagTag.SelfGangBag, GangBagInfoChangeType.Remove, bagId );
        }
    }

    /// <summary>
    /// A new own bag means the player has just given one, so the matching type's LastNum is
    /// decremented locally. An existing bag is overwritten in place and reported as Update.
    /// </summary>
    private void UpdateSelfGangBagTimeInfo( GangBagTimeInfo info )
    {
        GangBagInfoChangeType type = GangBagInfoChangeType.Add;
        GangBagInfo bagInfo = info.BagInfo;
        int index = GetSelfGangBagTimeInfoIndexById( bagInfo.BagId );
        // 添加
        if( index == -1 )
        {
            _selfGangBagInfoList.Add( info );
            GangBagGiveInfo giveInfo = GetGangBagGiveInfo( bagInfo.Type );
            if( giveInfo != null && giveInfo.LastNum > 0 )
            {
                // Keeps the local count in step until the server sends fresh give counts.
                // Listeners are told because a type may now be exhausted.
                giveInfo.LastNum--;
                if( OnCanSendGangBagChanged != null )
                {
                    OnCanSendGangBagChanged();
                }
            }
            else if( Global.DEBUG )
            {
                Debug.LogError( string.Format( "Gang bag type {0} is invalid!", bagInfo.Type ) );
            }
        }
        // 覆盖
        else
        {
            _selfGangBagInfoList[index] = info;
            type = GangBagInfoChangeType.Update;
        }
        // Claim state is recomputed before sorting, because the comparer relies on the same
        // checks.
        UpdateCanGetGangBagHealth( type, bagInfo.BagId );
        _selfGangBagInfoList.Sort( SortBagTimeInfoHealth );
        if( OnSingleGangBagInfoChangedEvent != null )
        {
            OnSingleGangBagInfoChangedEvent( GangBagTag.SelfGangBag, type, bagInfo.BagId );
        }
    }

    /// <summary>
    /// Upsert into the others list without touching give counts, then recompute the receivable ids,
    /// resort and notify.
    /// </summary>
    private void UpdateOtherGangBagTimeInfo( GangBagTimeInfo info )
    {
        GangBagInfoChangeType type = GangBagInfoChangeType.Add;
        GangBagInfo bagInfo = info.BagInfo;
        int index = GetOthersGangBagTimeInfoIndexById( bagInfo.BagId );
        // 添加
        if( index == -1 )
        {
            _othersGangBagInfoList.Add( info );
        }
        // 覆盖
        else
        {
            _othersGangBagInfoList[index] = info;
            type = GangBagInfoChangeType.Update;
        }
        UpdateCanGetGangBag( type, bagInfo.BagId );
        _othersGangBagInfoList.Sort( SortBagTimeInfoReceive );
        if( OnSingleGangBagInfoChangedEvent != null )
        {
            OnSingleGangBagInfoChangedEvent( GangBagTag.OthersGangBag, type, bagInfo.BagId );
        }
    }

    /// <summary>
    /// No result code is checked here; the health amount and member count are passed straight to
    /// listeners in that order.
    /// </summary>
    private void ResReceiveGangBagHealthMessage( Message msg )
    {
        ResReceiveGangBagHealthMessage res = msg as ResReceiveGangBagHealthMessage;
        int memberNum = res.MemberNum;
        int healthNum = res.Health;
        if( OnGetGangBagHealthRewardEvent != null )
        {
            OnGetGangBagHealthRewardEvent(healthNum,memberNum);
        }
    }

    /// <summary>
    /// Returns the give-count entry for a bag type, or null when the type is absent.
    /// </summary>
    public GangBagGiveInfo GetGangBagGiveInfo( int type )
    {
        for( int i = 0; i < _givedGangBagList.Count; i++ )
        {
            GangBagGiveInfo giveInfo = _givedGangBagList[i];
            if( giveInfo.Type == type )
            {
                return giveInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the type is present and has LastNum above zero, so a type missing from the
    /// list counts as unavailable.
    /// </summary>
    public bool CheckGangBagCount( int type )
    {
        for( int i = 0; i < _givedGangBagList.Count; i++ )
        {
            GangBagGiveInfo giveInfo = _givedGangBagList[i];
            if( giveInfo.Type == type )
            {
                return giveInfo.LastNum > 0;
            }
        }
        return false;
    }

    /// <summary>
    /// Replaces the give counts with the server's list and notifies listeners that the give options
    /// may have changed.
    /// </summary>
    private void ResGangBagGiveInfosMsg( Message message )
    {
        ResGangBagGiveInfosMessage msg = message as ResGangBagGiveInfosMessage;
        _givedGangBagList = msg.GetGangBagGiveInfos();
        if( OnCanSendGangBagChanged != null )
        {
            OnCanSendGangBagChanged();
        }
    }

    private void OnActivitiesChange()
    {
        UpdateDiscount();
    }

    private void OnActivityChange( CampType type )
    {
        if( type == CampType.GangBagDiscount )
        {
            UpdateDiscount();
        }
    }

    /// <summary>
    /// Falls back to full price when no discount activity is open, so closing the activity restores
    /// BASE_DISCOUNT.
    /// </summary>
    private void UpdateDiscount()
    {
        int discount = BASE_DISCOUNT;
        // -1 is passed as the default and tested below as the marker for no open activity.
        int num = GameManager.Instance.CampMgr.GetOpenedSystemParam( CampType.GangBagDiscount, -1 );
        if( num != -1 )
        {
            discount = num;
        }
        ActivityDiscountNum = discount;
    }

    /// <summary>
    /// Reads the gang building discount privilege and uses its function value only when the
    /// returned info carries the expected id; otherwise the building rate returns to full price.
    /// </summary>
    private void OnBuildPrivilegeChange()
    {
        int discount = BASE_DISCOUNT;
        PrivilegeInfo info = GameManager.Instance.GangBuildMgr.GetBuildPrivilegeInfo( PrivilegeID.GangGagBuildDiscount );
        if( info.Id == PrivilegeID.GangGagBuildDiscount )
        {
            discount = info.GetFunctionValue();
        }
        BuildDiscountNum = discount;
    }
}

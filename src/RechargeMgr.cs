/*
 * Keeps the client-side recharge store state: server messages replace the commodity lists, and
 * these are rebuilt into per-commodity purchase records, an on-sell list and a list of display
 * types, and listeners are told through the public events. The on-sell message drives a fixed
 * chain: it builds fresh normal commodities, restores their purchase counts, filters and sorts the
 * shelf, lists the display types that have stock, and applies reward ratios. The reward-ratio
 * activity combines the open state from the camp manager, the server's max and current multiples,
 * and the ids already bought under it, and the result is set on each normal commodity. Network
 * handlers attach in the constructor. Init must run to hook the camp, VIP, month-card and
 * growth-card managers, and Destroy detaches both sets.
 */
using System;
using System.Collections.Generic;

// 充值系统

public class RechargeMgr : GameSystem
{

    /// <summary>
    /// Raised at the end of InitCommodity, after the normal commodity list has been rebuilt from a
    /// new on-sell message.
    /// </summary>
    public event Callback InitEvent;

    /// <summary>
    /// Raised for every recharge reply, failed or not; receivers read isSuccess to tell which.
    /// </summary>
    public event Callback<RechargeResult> OnRechargeSuccessEvent;

    public event Callback OnRequestRechargeEvent;

    public event Callback OnInitCommodityInfoEvent;

    /// <summary>
    /// Arguments are the commodity id, its type and the purchased-times count that the server
    /// reported.
    /// </summary>
    public event Callback<int, CommodityType, int> OnPurchaseCommodityEvent;

    public event Callback OnCommidityOnSellListUpdateEvent;

    public event Callback OnRechargeActivityChangedEvent;

    /// <summary>
    /// Both BingoCount and MaxBingoCount raise this, so a handler should reread LeftBingoCount
    /// rather than assume which side changed.
    /// </summary>
    public event Callback BingoCountChangedEvent;

    /// <summary>
    /// The float is the signed change, new minus old: going from 1.0 to 1.5 passes 0.5.
    /// </summary>
    public event Callback<float> MaxBaseRewardRatioChangedEvent;

    public event Callback CurBaseRewardRatioChangedEvent;

    public event Callback CommodityBaseRewardRatioChangedEvent;

    /// <summary>
    /// Set only by the recharge-state message and false until then, so non-soul purchases fail with
    /// RechargeNotOpen before State 1 arrives.
    /// </summary>
    private bool _isOpen;                //充值系统是否开启


    private int _bingoCount;

    private int _maxBingoCount;

    private bool _isBaseRewardRatioActivityOpen;

    public bool IsBaseRewardRatioActivityOpen
    {
        get { return _isBaseRewardRatioActivityOpen; }
    }

    /// <summary>
    /// Starts at 1, which the ratio code treats as no extra reward.
    /// </summary>
    private float _curBaseRewardRatio = 1f;
    public float CurBaseRewardRatio
    {
        get { return _curBaseRewardRatio; }
        private set
        {
            // Exact float equality; a resent identical value raises no event.
            if (_curBaseRewardRatio == value)
            {
                return;
            }

            _curBaseRewardRatio = value;
            if (CurBaseRewardRatioChangedEvent != null)
            {
                CurBaseRewardRatioChangedEvent();
            }
        }
    }

    private float _maxBaseRewardRatio = 1f;
    public float MaxBaseRewardRatio
    {
        get { return _maxBaseRewardRatio; }
        private set
        {
            if (_maxBaseRewardRatio == value)
            {
                return;
            }

            // Computed before the field is overwritten, because the event reports the difference.
            float change = value - _maxBaseRewardRatio;
            _maxBaseRewardRatio = value;
            // Commodity ratios are recomputed before the event, so handlers already see the new
            // per-commodity values.
            UpdateCommodityBaseRewardRatio();
            if (MaxBaseRewardRatioChangedEvent != null)
            {
                MaxBaseRewardRatioChangedEvent(change);
            }
        }
    }

    public int BingoCount
    {
        get { return _bingoCount; }
        private set
        {
            if (_bingoCount == value)
            {
                return;
            }
 
            _bingoCount = value;
            if (BingoCountChangedEvent != null)
            {
                BingoCountChangedEvent();
            }
        }
    }

    public int MaxBingoCount
    {
        get { return _maxBingoCount; }
        private set
        {
            if (_maxBingoCount == value)
            {
                return;
            }
      
            _maxBingoCount = value;
            if (BingoCountChangedEvent != null)
            {
                BingoCountChangedEvent();
            }
        }
    }

    public int LeftBingoCount
    {
        get
        {
            // Can go negative if the server count is above the VIP cap; ReqRechargeSoulBingo
            // treats any value of zero or less as none left. Example: max 3, count 1 gives 2.
            return MaxBingoCount - BingoCount;
        }
    }
    public bool IsOpen
    {
        get { return _isOpen; }
    }

    /// <summary>
    /// Returns the live list; the on-sell rebuild clears and refills it in place.
    /// </summary>
    public List<RechargeBaseInfo> OnSellCommidityList
    {
        get { return _onSellCommidity; }
    }

    /// <summary>
    /// Each on-sell message swaps in a new list object, so a reference kept from an earlier call
    /// keeps the old contents.
    /// </summary>
    public List<RechargeBaseInfo> AllCommidityList
    {
        get { return _allCommidityList; }
    }

    public List<RewardItem> CurNormalCommodityRewardList
    {
        get { return _curNormalCommodityRewardList; }
    }

    public List<int> RechargeCampList
    {
        get { return _rechargeCampList; }
    }

    public List<GrowthCardInfo> GrowthCardInfos
    {
        get { return _growthCardInfos; }
    }

    public List<MonthCardInfo> MonthCardInfos
    {
        get { return _monthCardInfos; }
    }

    public List<FirstChargeCommodityInfo> FirstChargeCommodityInfos
    {
        get { return _firstChargeCommodityInfos; }
    }

    private List<RechargeBaseInfo> _allCommidityList = new List<RechargeBaseInfo>();

    private List<RechargeBaseInfo> _onSellCommidity = new List<RechargeBaseInfo>();

    /// <summary>
    /// Display type ids taken from configuration order, kept only when some on-sell commodity has
    /// that type.
    /// </summary>
    private List<int> _commidityTypeList = new List<int>();

    /// <summary>
    /// One NormalCommodity per Normal-type entry of the full list, recreated on each on-sell
    /// message with zero purchases.
    /// </summary>
    private List<NormalCommodity> _normalCommodityList = new List<NormalCommodity>();

    /// <summary>
    /// Per-id buy counts from the server; these survive the NormalCommodity rebuilds and are copied
    /// back onto them.
    /// </summary>
    private List<NormalCommodityInfo> _normalCommodityInfos = new List<NormalCommodityInfo>();

    private List<GrowthCardInfo> _growthCardInfos = new List<GrowthCardInfo>();

    private List<MonthCardInfo> _monthCardInfos = new List<MonthCardInfo>();

    private List<FirstChargeCommodityInfo> _firstChargeCommodityInfos = new List<FirstChargeCommodityInfo>();

    /// <summary>
    /// Holds the rewards of the most recently bought normal commodity only; it is cleared on each
    /// such purchase.
    /// </summary>
    private List<RewardItem> _curNormalCommodityRewardList = new List<RewardItem>();

    /// <summary>
    /// Activity types from configuration whose main camp exists, plus type 0, which is always
    /// listed.
    /// </summary>
    private List<int> _rechargeCampList = new List<int>();

    /// <summary>
    /// Server prices are whole hundredths: 648 becomes 6.48.
    /// </summary>
    private const float PRICE_RATIO = 0.01f;

    /// <summary>
    /// Protocol handlers attach here, at construction, while the events of the other game managers
    /// wait for Init.
    /// </summary>
    public RechargeMgr()
    {
        var protocol = Singleton<UnityNetWork>.Instance.Protocol;
        // 商品状态（货架）通知 
        protocol.OnResCommodityOnSellMessage += ResCommodityOnSell;
        // 商品详细信息通知
        protocol.OnResCommodityInfosMessage += ResCommodityInfos;
        // 充值状态请求
        protocol.OnResRechargeStateMessage += ResRechargeStateMessage;
        //魂匣充值倍数通知
        protocol.OnResSoulBingoCommodityMessage += ResSoulBingoCommodity;
        //魂匣倍数请求回复
        protocol.OnResRechargeSoulBingoMessage += ResRechargeSoulBingo;
        //充值处理
        protocol.OnResRechargeMessage += ResRecharge;
        // 购买道具回复   只用于购买魂匣道具
        protocol.OnResBuySoulItemMessage += ResBuySoulItem;
    }


    /// <summary>
    /// Both singletons are null-checked, so teardown still runs when the network or game manager is
    /// already gone.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResCommodityOnSellMessage -= ResCommodityOnSell;
            protocol.OnResCommodityInfosMessage -= ResCommodityInfos;
            protocol.OnResRechargeStateMessage -= ResRechargeStateMessage;
            protocol.OnResSoulBingoCommodityMessage -= ResSoulBingoCommodity;
            protocol.OnResRechargeSoulBingoMessage -= ResRechargeSoulBingo;
            protocol.OnResRechargeMessage -= ResRecharge;
            protocol.OnResBuySoulItemMessage -= ResBuySoulItem;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            CampMgr campMgr = gameManager.CampMgr;
            campMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            campMgr.OnActivityChangeEvent -= OnActivityChange;
            gameManager.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            gameManager.MonthCardMgr.OnPurchasedMonthCardEvent -= OnPurchasedMonthCard;
            gameManager.MonthCardMgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
            gameManager.GrowthCardMgr.OnUseGrowthCardEvent -= OnUseGrowthCard;
        }
        
    }

    /// <summary>
    /// Needs GameManager and each of its managers to exist; nothing here checks for null.
    /// </summary>
    public override void Init()
    {
        var gameManger = Singleton<GameManager>.Instance;
        var campMgr = gameManger.CampMgr;
        campMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        campMgr.OnActivityChangeEvent += OnActivityChange;
        gameManger.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        gameManger.MonthCardMgr.OnPurchasedMonthCardEvent += OnPurchasedMonthCard;
        gameManger.GrowthCardMgr.OnUseGrowthCardEvent += OnUseGrowthCard;
        gameManger.MonthCardMgr.OnMonthCardValidityChangedEvent += OnMonthCardValidityChanged;
    }
    /// <summary>
    /// Returns in both branches, so login does nothing here.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
    }

    /// <summary>
    /// On the first start only, marks the Recharge system as unlocked.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Recharge, true, 0);
    }

    private void OnActivitiesChange()
    {
        InitRechargeActivities();
    }

    /// <summary>
    /// Only the base-reward-ratio and Pay activity types rebuild the activity list; other camp
    /// changes are ignored.
    /// </summary>
    private void OnActivityChange(CampType type)
    {
        if (!IsRechargeActivity(type))
        {
            return;
        }
        InitRechargeActivities();
    }

    /// <summary>
    /// Rebuilds the activity list from configuration, then rechecks whether the ratio activity is
    /// open.
    /// </summary>
    private void InitRechargeActivities()
    {
        _rechargeCampList.Clear();
        var gameManager = Singleton<GameManager>.Instance;
        var campMgr = gameManager.CampMgr;
        List<RechargeActivityConfig> typeList = Singleton<ConfigManager>.Instance.RechargeActivityConfig.ConfigList;
        for (int i = 0, count = typeList.Count; i < count; ++i)
        {
            RechargeActivityConfig activityType = typeList[i];
            var camp = campMgr.GetMainCampByType((CampType)activityType.ActivityType);
            if (camp != null || activityType.ActivityType == 0)
            {
                _rechargeCampList.Add(activityType.ActivityType);
            }
        }

        bool isOldBaseRewardRatioActivityOpen = _isBaseRewardRatioActivityOpen;
        // A -1 default means no opened time is recorded, which counts as the ratio activity being
        // closed.
        int openedTime = campMgr.GetOpenedSystemParam(CampType.RechargeBaseRewardRatio, -1);
        _isBaseRewardRatioActivityOpen = openedTime != -1;
        // Ratios are recomputed only when the open state flips, not on every activity change.
        if (isOldBaseRewardRatioActivityOpen != _isBaseRewardRatioActivityOpen)
        {
            UpdateCommodityBaseRewardRatio();
        }

        // Raised on every rebuild, even when neither the list nor the open state changed.
        if (OnRechargeActivityChangedEvent != null)
        {
            OnRechargeActivityChangedEvent();
        }
    }

    private static bool IsRechargeActivity(CampType activityType)
    {
        return activityType == CampType.RechargeBaseRewardRatio || activityType == CampType.Pay;
    }

    /// <summary>
    /// A card purchase can satisfy another commodity's precondition or change expiry, so the whole
    /// shelf is refiltered.
    /// </summary>
    private void OnPurchasedMonthCard(int commodityId, bool isExpiry) 
    {
       UpdateCommidityOnSellList();
    }

    private void OnMonthCardValidityChanged(int commodityId, MonthCardMgr.ValidityChangedType type, int validity)
    {
       UpdateMonthCard(commodityId, validity);
    }

    private void OnUseGrowthCard(int commodityId, bool isExpiry, int useValue) 
    {
        UpdateGrowthCard(commodityId, useValue);
    }
 

    /// <summary>
    /// Updates an existing entry or adds a new one for the id, then stores the validity value.
    /// </summary>
    private void UpdateMonthCard(int commodityId, int validity)
    {
        MonthCardInfo info = GetMonthCardInfo(commodityId);
        if (info == null)
        {
            info = new MonthCardInfo();
            info.CardId = commodityId;
            _monthCardInfos.Add(info);
        }
        info.LastTime = validity;
    }

    /// <summary>
    /// Same update-or-add pattern as UpdateMonthCard, keyed by CommodityId, storing the used value.
    /// </summary>
    private void UpdateGrowthCard(int commodityId, int useValue)
    {
        GrowthCardInfo info = GetGrowthCardInfo(commodityId);
        if (info == null)
        {
            info = new GrowthCardInfo();
            info.CommodityId = commodityId;
            _growthCardInfos.Add(info);
        }
        info.UsedValue = useValue;
    }

    /// <summary>
    /// Records the server buy count, refreshes the current reward list from this commodity, copies
    /// the count onto the NormalCommodity and refilters the shelf so purchase limits and
    /// preconditions take effect.
    /// </summary>
    private void UpdateCurNormalCommodityInfo(int commodityId, int purchasedTimes)
    {
        NormalCommodityInfo info = GetNormalCommodityInfo(commodityId);
        if (info == null)
        {
            info = new NormalCommodityInfo();
            info.CommodityId = commodityId;
            _normalCommodityInfos.Add(info);
        }
        info.BuyTime = purchasedTimes;
        //更新当前普通商品包含奖励信息

        NormalCommodity normalCommodity = GetNormalCommodity(commodityId);
        // Cleared first, so the list never mixes rewards of two purchases.
        _curNormalCommodityRewardList.Clear();
        _curNormalCommodityRewardList.AddRange(normalCommodity.GetRewardItemList());

        normalCommodity.PurchasedTimes = purchasedTimes;

        UpdateCommidityOnSellList();

    }
  

    /// <summary>
    /// VIP level feeds both the VipLevel precondition and the bingo cap, so both are refreshed.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        UpdateCommidityOnSellList();

        VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;
        PrivilegeInfo info = vipMgr.GetVipInfo(PrivilegeID.RechargeBingoTimes);
        // Assigning through the property raises BingoCountChangedEvent when the cap actually
        // changes.
        MaxBingoCount =  info.GetFunctionValue();
    }

    /// <summary>
    /// Copies stored buy counts onto the freshly built commodities; a commodity with no info entry
    /// is set to 0.
    /// </summary>
    private void InitNormalCommodityInfo()
    {
        for (int i = 0, count = _normalCommodityList.Count; i < count; i++)
        {
            NormalCommodity normalCommodity = _normalCommodityList[i];
            NormalCommodityInfo info = GetNormalCommodityInfo(normalCommodity.CommodityID);
            int buyTime = 0;
            if (info != null)
            {
                buyTime = info.BuyTime;
            }
            normalCommodity.PurchasedTimes = buyTime;
        }
    }

    /// <summary>
    /// Only PurchasedCommodity and VipLevel preconditions are checked; any other type passes.
    /// Example: VipLevel with Condition 5 fails at VIP 4 and passes at 5.
    /// </summary>
    public bool IsMeetPurchasePrecondition(RechargeBaseInfo commodityInfo)
    {
        bool isMeet = true;
        RechargePreCondition condition = commodityInfo.Precondition;
        PurchasePrecondition type = (PurchasePrecondition)condition.Type;
        if (type == PurchasePrecondition.PurchasedCommodity)
        {
            isMeet = IsPurchasedCommodity(condition.Condition);
        }
        else if (type == PurchasePrecondition.VipLevel)
        {
            isMeet = Singleton<GameManager>.Instance.VipMgr.CurVipLv >= condition.Condition;
        }
        return isMeet;
    }

    /// <summary>
    /// Each Normal-type entry gets a new NormalCommodity with zero purchases, so earlier counts are
    /// lost until InitNormalCommodityInfo copies them back.
    /// </summary>
    private void InitCommodity()
    {
        _normalCommodityList.Clear(); 

        for (int i = 0, count = _allCommidityList.Count; i < count; i++)
        {
            RechargeBaseInfo info = _allCommidityList[i];

            CommodityType commodityType = (CommodityType)info.CommodityType;

            if (commodityType != CommodityType.Normal)
            {
                continue;
            }
            var normalCommodity = new NormalCommodity(info, 0);
            _normalCommodityList.Add(normalCommodity);
        }

        if(InitEvent != null)
        {
            InitEvent();
        }
    }

    /// <summary>
    /// Rebuilds the shelf from the full list, leaving out growth cards and anything whose
    /// precondition fails.
    /// </summary>
    private void UpdateCommidityOnSellList()
    {
        _onSellCommidity.Clear();
        for (int i = 0, count = _allCommidityList.Count; i < count; i++)
        {
            RechargeBaseInfo info = _allCommidityList[i];
            CommodityType commodityType = (CommodityType)info.CommodityType;
            if (commodityType == CommodityType.GrowthCard)
            {
                continue;
            }

            if (IsMeetPurchasePrecondition(info))
            {
                _onSellCommidity.Add(info);
            }
        }

        // Sorted after filling, so order depends on current expiry and Sort values.
        SortCommidityOnSellList();
        if (OnCommidityOnSellListUpdateEvent != null)
        {
            OnCommidityOnSellListUpdateEvent();
        }
    }

    /// <summary>
    /// Normal purchases update counts and rewards. Growth and month cards only have their current
    /// stored values written again, which makes sure an entry exists, while their real values
    /// arrive through the card-manager events.
    /// </summary>
    private void PurchaseCommodity(int commodityId, int purchasedTimes)
    {
        RechargeBaseInfo baseInfo = GetRechargeBaseInfo(commodityId);
        CommodityType commodityType = (CommodityType)baseInfo.CommodityType;

        if (commodityType == CommodityType.Normal)
        {
            UpdateCurNormalCommodityInfo(commodityId, purchasedTimes);
        }

        if (commodityType == CommodityType.GrowthCard)
        {
            GrowthCardInfo info = GetGrowthCardInfo(commodityId);
            // Keeps the existing used value, or 0 for a card bought for the first time.
            int useValue = (info != null) ? info.UsedValue : 0;
            UpdateGrowthCard(commodityId, useValue);
        }

        if (commodityType == CommodityType.MonthCard || commodityType == CommodityType.PermanentMonthCard)
        {
            MonthCardInfo info = GetMonthCardInfo(commodityId);
            // Keeps the stored remaining time, or 0 for a card with no entry yet.
            int leftTime = (info != null) ? info.LastTime : 0;
            UpdateMonthCard(commodityId, leftTime);
        }

        if (OnPurchaseCommodityEvent != null)
        {
            OnPurchaseCommodityEvent(commodityId, commodityType, purchasedTimes);
        }
    }

    /// <summary>
    /// State 1 opens recharge; any other value closes it.
    /// </summary>
    private void ResRechargeStateMessage(Message msg)
    {
        ResRechargeStateMessage resMsg = msg as ResRechargeStateMessage;
        _isOpen = resMsg.State == 1;
    }

    /// <summary>
    /// Replaces all four info lists with the message's lists, then reapplies buy counts and
    /// resorts.
    /// </summary>
    private  void ResCommodityInfos(Message msg)
    {
        ResCommodityInfosMessage resSoulInfosMessage = msg as ResCommodityInfosMessage;
        _normalCommodityInfos = resSoulInfosMessage.GetNormalInfos();
        _growthCardInfos = resSoulInfosMessage.GetGrowthCardInfos();
        _monthCardInfos = resSoulInfosMessage.GetMonthCardInfos();
        _firstChargeCommodityInfos = resSoulInfosMessage.GetFistChargeInfos();
        InitCommodityInfo();
    }


    private void InitCommodityInfo()
    {
        InitNormalCommodityInfo();
        SortCommidityOnSellList();
       
        if (OnInitCommodityInfoEvent != null)
        {
            OnInitCommodityInfoEvent();
        }

    }

    /// <summary>
    /// The order below matters: new commodities start at zero, counts are restored, and only then
    /// is the shelf filtered, because expiry and preconditions read those counts. The type list
    /// needs the shelf, and ratios need the new commodities.
    /// </summary>
    private void ResCommodityOnSell(Message msg)
    {
        ResCommodityOnSellMessage resSoulSellMsg = msg as ResCommodityOnSellMessage;
        _allCommidityList = resSoulSellMsg.GetOnsellList();
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("server refresh commodity selling list at time:{0}", Singleton<TimeManager>.Instance.SystemTime));
        }

        InitCommodity();
        InitNormalCommodityInfo();
        UpdateCommidityOnSellList();
        UpdateCommidityTypeList();
        UpdateCommodityBaseRewardRatio();
        //需求变更：不等服务器通知商品信息（ResCommodityInfos）就初始化商品
        InitCommodityInfo();
    }


    private  void ResBuySoulItem(Message msg)
    {
        ResBuySoulItemMessage resMsg = msg as ResBuySoulItemMessage;
        // Result 0 means success; any other reply leaves local state untouched.
        if (resMsg.Result == 0)
        {
            PurchaseCommodity(resMsg.CommodityId, resMsg.BuyTime);
        }
    }


    private  void ResRecharge(Message msg)
    {
        ResRechargeMessage resMsg = msg as ResRechargeMessage;
        
        int commodityId = resMsg.CommodityId;
        // Result 0 is success; the event below reports failures too.
        bool result = resMsg.Result == 0;

        if (OnRechargeSuccessEvent != null)
        {
            var res = new RechargeResult();
            res.orderId = resMsg.OrderId;
            res.commodityId = commodityId;
            // The price scaled to currency units: Price 648 gives 6.48.
            res.currencyAmount = resMsg.Price * PRICE_RATIO;
            res.isSuccess = result;
            OnRechargeSuccessEvent(res);
        }

        if (result)
        {
            PurchaseCommodity(commodityId, resMsg.BuyTime);
        }
    }

    /// <summary>
    /// Ids already bought at the boosted ratio; GetBaseRewardRatio returns 1 for them.
    /// </summary>
    private List<int> _purchasedBaseRewardRatioCommodityList = new List<int>();
    private  void ResSoulBingoCommodity(Message msg)
    {
        var resMsg = msg as ResSoulBingoCommodityMessage;
        var commodityList = resMsg.GetCommodityIds();
        // Ratios are recomputed only when the id set differs from the stored one.
        bool isCommodityListChange = IsPurchasedBaseRewardRatioCommodityListChange(commodityList);
        if (isCommodityListChange)
        {
            _purchasedBaseRewardRatioCommodityList.Clear();
            _purchasedBaseRewardRatioCommodityList.AddRange(commodityList);
            UpdateCommodityBaseRewardRatio();
        }
    }

    /// <summary>
    /// Treated as a set check: same count and each new id already stored. So [3,5] against stored
    /// [5,3] is unchanged, and new [3,3] against stored [3,5] also counts as unchanged.
    /// </summary>
    private bool IsPurchasedBaseRewardRatioCommodityListChange(List<int> newList)
    {
        if (newList.Count != _purchasedBaseRewardRatioCommodityList.Count)
        {
            return true;
        }

        for (int i = 0; i < newList.Count; i++)
        {
            if (!_purchasedBaseRewardRatioCommodityList.Contains(newList[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets each normal commodity's ratio, then raises the event even if no value changed.
    /// </summary>
    private void UpdateCommodityBaseRewardRatio()
    {
        for (int i = 0, count = _normalCommodityList.Count; i < count; i++)
        {
            NormalCommodity commodity = _normalCommodityList[i];
            commodity.BaseRewardRatio = GetBaseRewardRatio(commodity);
        }

        if (CommodityBaseRewardRatioChangedEvent != null)
        {
            CommodityBaseRewardRatioChangedEvent();
        }
    }

    /// <summary>
    /// Returns MaxBaseRewardRatio only when the activity is open, the commodity is not expired, its
    /// ActivityCommodity flag is 1 and it was not already bought under the activity; otherwise
    /// returns 1.
    /// </summary>
    private float GetBaseRewardRatio(NormalCommodity commodity)
    {
        if (!_isBaseRewardRatioActivityOpen || commodity.IsExpiry || commodity.CommodityBaseInfo.ActivityCommodity != 1
            || _purchasedBaseRewardRatioCommodityList.Contains(commodity.CommodityID))
        {
            return 1f;
        }

        return MaxBaseRewardRatio;
    }

    /// <summary>
    /// Multiples come in ten-thousandths: MaxMultiple 15000 gives 1.5. Max is set before Cur, so
    /// commodity ratios are already updated when the current-ratio event fires.
    /// </summary>
    private void ResRechargeSoulBingo(Message msg)
    {
        ResRechargeSoulBingoMessage resMsg = msg as ResRechargeSoulBingoMessage;
        BingoCount = resMsg.Count;
        MaxBaseRewardRatio = resMsg.MaxMultiple * 0.0001f;
        CurBaseRewardRatio = resMsg.CurMultiple * 0.0001f;
    }

    /// <summary>
    /// Success only means the request was sent; the new count and multiples arrive later through
    /// ResRechargeSoulBingo.
    /// </summary>
    public RechargeSoulBingoResult ReqRechargeSoulBingo()
    {
        if (!_isBaseRewardRatioActivityOpen)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning("BaseRewardRatioActivity NotOpen!");
            }
            return RechargeSoulBingoResult.BaseRewardRatioActivityNotOpen;
        }

        if (LeftBingoCount <= 0)
        {
            return RechargeSoulBingoResult.SoulBingoTimesNotEnough;
        }

        ReqRechargeSoulBingoMessage reqMsg = new ReqRechargeSoulBingoMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);
        return RechargeSoulBingoResult.Success;
    }

    //使用魂币购买  局部改变 只更新购买的商品状态
    private void ReqBuySoulItem(int commodityId)
	{
        // Sends the soul-currency purchase; the reply comes back through ResBuySoulItem.
        ReqBuySoulItemMessage reqMsg = new ReqBuySoulItemMessage();
        reqMsg.CommodityId = commodityId;
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg, false);       
    }

    /// <summary>
    /// Returns the first failing check, or None when the purchase went ahead or, on RuntimeOSX,
    /// when the checks passed but no recharge was started.
    /// </summary>
    public PurchaseFailedType ReqPurchaseCommodity(int commodityId)
    {
        RechargeBaseInfo info = GetRechargeBaseInfo(commodityId);
        if (info == null)
        {
            return PurchaseFailedType.CommodityNotOnSell;
        }


        // Soul purchases skip the recharge-open check, because ensureSystemOpen is passed as false
        // for them.
        bool useSoulPurchase = info.CommodityPrice.PriceType == 2; //使用魂币购买
        var result = CanPurchaseCommodity(info, !useSoulPurchase);
        if (result == PurchaseFailedType.None)
        {
            // Soul purchases go to the server directly, while others go through the platform
            // recharge and raise OnRequestRechargeEvent.
            if (useSoulPurchase)
            {
                ReqBuySoulItem(commodityId);
            }
            else if (PlatformUtil.platform != PlatformUtil.Platform.RuntimeOSX)
            {
                PlatformUtil.Recharge(info);
                if (OnRequestRechargeEvent != null)
                {
                    OnRequestRechargeEvent();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Copies the payment parameters into one message and sends it without checking them; the
    /// outcome arrives as a recharge reply.
    /// </summary>
    public void ReqRechargeTencentSuccess(string openId, string openKey, string payToken, int productId, string amount,
        string zoneId, string pf, string pfKey, int payPlatform)
    {
        ReqRechargeTencentMessage req = new ReqRechargeTencentMessage();
        req.OpenId = openId;
        req.OpenKey = openKey;
        req.PayToken = payToken;
        req.ProductId = productId;
        req.Amt = amount;
        req.Zoneid = zoneId;
        req.Pf = pf;
        req.Pfkey = pfKey;
        req.Type = payPlatform;

        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }


    /// <summary>
    /// Checks run in a fixed order, and the first failure wins: a closed system with an expired
    /// commodity reports RechargeNotOpen.
    /// </summary>
    private PurchaseFailedType CanPurchaseCommodity(RechargeBaseInfo info, bool ensureSystemOpen = true)
    {
        if (!_isOpen && ensureSystemOpen)
        {
            return PurchaseFailedType.RechargeNotOpen;
        }

        if (IsCommodityExpiry(info))
        {
            return PurchaseFailedType.CommodityExpiry;
        }

        if (!IsMeetPurchasePrecondition(info))
        {
            return PurchaseFailedType.NotMeetPurchasePrecondition;
        }

        //使用魂币购买 
        RechargePrice price = info.CommodityPrice;
        bool useSoulPurchase = price.PriceType == 2;
        // Player soul is compared with the scaled price: PriceCount 500 needs at least 5.0 soul.
        if (useSoulPurchase && Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < GetPriceCount(price))
        {
            return PurchaseFailedType.SoulNotEnough;
        }

        // Checked last, so content failures are reported before the platform block.
        if (!PlatformUtil.CanPurchase())
        {
            return PurchaseFailedType.ForbiddenRecharge;
        }
        return PurchaseFailedType.None;
    }

    private bool IsCommodityOnsell(int commodityId)
    {
        for (int i = 0; i < _allCommidityList.Count; i++)
        {
            if (_allCommidityList[i].CommodityId == commodityId)
            {
                return true;
            }
        }
        return false;
    }

    void SortCommidityOnSellList()
    {
        // Reorders the list in place with CompareCommodity.
        _onSellCommidity.Sort(CompareCommodity);
    }

    public NormalCommodity GetNormalCommodity(int commodityId)
    {
        for (int i = 0; i < _normalCommodityList.Count; i++)
        {
            NormalCommodity normalCommodity = _normalCommodityList[i];
            if (normalCommodity.CommodityID == commodityId)
            {
                return normalCommodity;
            }
        }

        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find normalCommodity:{0}", commodityId));
        }
        return null;
    }



    /**
        1：在未过期的商品中，按照策划在表格中的顺序展示；
        2：过期商品不会展示购买按钮(如月卡)，同样的判断方式用于永久月卡；
        3：过期商品按照顺序排在未过期商品的后面；
     */
    int CompareCommodity(RechargeBaseInfo a, RechargeBaseInfo b)
    {
        // Unexpired commodities come before expired ones, and inside each group entries are
        // ordered by ascending Sort. Example: expired Sort 1 sorts after unexpired Sort 9.
        bool aExpiry = IsCommodityExpiry(a);
        bool bExpiry = IsCommodityExpiry(b);
        if (!aExpiry && !bExpiry)
        {
            return CompareCommodityByOrder(a, b);
        }
        if (aExpiry && bExpiry)
        {
            return CompareCommodityByOrder(a, b);
        }
        return !aExpiry ? -1 : 1;
    }

    static int CompareCommodityByOrder(RechargeBaseInfo a, RechargeBaseInfo b)
    {
        // Orders by ascending Sort, the configured display order.
        return a.Sort < b.Sort ? -1 : 1;
    }


    /// <summary>
    /// Cards and privileges ask their own managers; RechrageAvtive always counts as not purchased;
    /// normal commodities use the local count.
    /// </summary>
    public bool IsPurchasedCommodity(int commodityId)
    {
        var gameManager = Singleton<GameManager>.Instance;
        var commodityType = (CommodityType)GetRechargeBaseInfo(commodityId).CommodityType;

        if (commodityType == CommodityType.MonthCard || commodityType == CommodityType.PermanentMonthCard || commodityType == CommodityType.Privilege)
        {
            return gameManager.MonthCardMgr.GetMonthCard(commodityId).PurchasedTimes > 0;
        }
        else if (commodityType == CommodityType.GrowthCard)
        {
            return gameManager.GrowthCardMgr.GetGrowthCard(commodityId).PurchasedTimes > 0;
        }
        else if (commodityType == CommodityType.RechrageAvtive)
        {
            //永久活动每次充值都是一次购买
            return false;
        }

        return GetNormalCommodity(commodityId).PurchasedTimes > 0;
    }

    /// <summary>
    /// MonthCard and Privilege never hit a limit, PermanentMonthCard and GrowthCard are limited to
    /// one purchase, and normal commodities compare against Count, where 0 means unlimited.
    /// Example: Count 3 with 3 bought returns true.
    /// </summary>
    public bool IsExceedMaxPurchaseCount(int commodityId)
    {
        var gameManager = Singleton<GameManager>.Instance;
        RechargeBaseInfo baseInfo = GetRechargeBaseInfo(commodityId);
        var commodityType = (CommodityType)baseInfo.CommodityType;

        if (commodityType == CommodityType.MonthCard || commodityType == CommodityType.Privilege)
        {
            return false;
        }
        else if (commodityType == CommodityType.PermanentMonthCard)
        {
            return gameManager.MonthCardMgr.GetMonthCard(commodityId).PurchasedTimes > 0;
        }
        else if (commodityType == CommodityType.GrowthCard)
        {
            return gameManager.GrowthCardMgr.GetGrowthCard(commodityId).PurchasedTimes > 0;
        }
        else if (commodityType == CommodityType.RechrageAvtive)
        {
            //永久活动每次充值都是一次购买
            return false;
        }

        NormalCommodity commodity = GetNormalCommodity(commodityId);
        if (baseInfo.Count == 0)
        {
            return false;//无限购买
        }
        return commodity.PurchasedTimes >= baseInfo.Count;
    }

    /// <summary>
    /// True when any on-sell commodity has the given display type; it reads the filtered shelf, not
    /// the full list.
    /// </summary>
    public bool IsCommodityOnSellingOfDisplayType(int displayType)
        {
            for (int i = 0; i < _onSellCommidity.Count; i++)
            {
                if (_onSellCommidity[i].CommodityDisplayType == displayType)
                {
                    return true;
                }
            }
            return false;
        }



    /// <summary>
    /// Expiry is delegated by type, like IsPurchasedCommodity; RechrageAvtive never expires.
    /// </summary>
    private bool IsCommodityExpiry(RechargeBaseInfo info)
    {
        int commodityId = info.CommodityId;
        var gameManager = Singleton<GameManager>.Instance;
        var commodityType = (CommodityType)info.CommodityType;
        if (commodityType == CommodityType.MonthCard || commodityType == CommodityType.PermanentMonthCard || commodityType == CommodityType.Privilege)
        {
            return gameManager.MonthCardMgr.GetMonthCard(commodityId).IsExpiry;
        }
        else if (commodityType == CommodityType.GrowthCard)
        {
            return gameManager.GrowthCardMgr.GetGrowthCard(commodityId).IsExpiry;
        }
        else if (commodityType == CommodityType.RechrageAvtive)
        {
            return false;
        }

        return GetNormalCommodity(commodityId).IsExpiry;
    }



    /// <summary>
    /// Linear search returning null when absent; UpdateGrowthCard relies on that null to add a new
    /// entry.
    /// </summary>
    public GrowthCardInfo GetGrowthCardInfo(int commodityId)
    {
        for (int i = 0; i < _growthCardInfos.Count; i++)
        {
            GrowthCardInfo info = _growthCardInfos[i];
            if (info.CommodityId == commodityId)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search returning null when absent; UpdateMonthCard relies on that null to add a new
    /// entry.
    /// </summary>
    public MonthCardInfo GetMonthCardInfo(int commodityId)
    {
        for (int i = 0; i < _monthCardInfos.Count; i++)
        {
            MonthCardInfo info = _monthCardInfos[i];
            if (info.CardId == commodityId)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search returning null when absent; callers treat null as zero purchases or add a new
    /// entry.
    /// </summary>
    private NormalCommodityInfo GetNormalCommodityInfo(int commodityId)
    {
        for (int i = 0; i < _normalCommodityInfos.Count; i++)
        {
            NormalCommodityInfo info = _normalCommodityInfos[i];
            if (info.CommodityId == commodityId)
            {
                return info;
            }
        }
        return null;
    }


    /// <summary>
    /// Keeps configuration order and lists only display types with at least one on-sell commodity,
    /// so it must run after the shelf rebuild.
    /// </summary>
    private  void UpdateCommidityTypeList()
    {
        _commidityTypeList.Clear();
        List<RechargeCommoditySetting> settingList = Singleton<ConfigManager>.Instance.RechargeCommoditySetting.ConfigList;
        for (int i = 0, count = settingList.Count; i < count; ++i)
        {
            RechargeCommoditySetting item = settingList[i];
            bool onSell = IsCommodityOnSellingOfDisplayType(item.CommodityTypeID);
            if (onSell)
            {
                _commidityTypeList.Add(item.CommodityTypeID);
            }
        }
    }

    /// <summary>
    /// Returns the live list, which is cleared and refilled on each on-sell message.
    /// </summary>
    public List<int> GetCommidityTypeList()
    {
        return _commidityTypeList;
    }





    /// <summary>
    /// Returns the first entry with the id, or null with a debug warning; callers such as
    /// PurchaseCommodity use the result without a null check.
    /// </summary>
    public RechargeBaseInfo GetRechargeBaseInfo(int id)
    {
        for (int i = 0; i < _allCommidityList.Count; i++)
        {
            RechargeBaseInfo info = _allCommidityList[i];
            if (info.CommodityId == id)
            {
                return info;
            }
        }
        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find rechargeBaseInfo:{0}", id));
        }
        return null;
    }

    /// <summary>
    /// Matches IOSAppProductId by exact string equality and returns the first hit, or null.
    /// </summary>
    public RechargeBaseInfo GetAppleCommodity(string productId)
    {
        for (int i = 0; i < _allCommidityList.Count; i++)
        {
            RechargeBaseInfo info = _allCommidityList[i];
            if (info.IOSAppProductId == productId)
            {
                return info;
            }
        }
        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("not exist apple product: " + productId);
        }
        return null;
    }

    public static RechargeGrowthCardConfig GetRechargeGrowthCardConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.RechargeGrowthCardConfig.GetConfigById(id);
    }

    public static RechargeCommoditySetting GetRechargeCommoditySetting(int id)
    {
        return Singleton<ConfigManager>.Instance.RechargeCommoditySetting.GetConfigById(id);
    }

    public static RechargeActivityConfig GetRechargeActivityConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.RechargeActivityConfig.GetConfigById(id);
    }

    /// <summary>
    /// Rounding to two places trims the error left by the 0.01f float product, so 1999 gives 19.99.
    /// </summary>
    public static double GetPriceCount(RechargePrice price)
    {
        double count = price.PriceCount * PRICE_RATIO;
        return Math.Round(count, 2);
    }
}

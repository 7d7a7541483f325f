/*
 * Keeps the client-side state of several in-game shops: each shop's item list, refresh countdown,
 * discount and refresh eligibility, plus a catalog of commodities keyed by commodity ID. Init
 * subscribes to the shop network responses and to other game managers, and Destroy detaches them
 * again. Server responses fill ShopInfo objects, which are held both in a dictionary by shop type
 * and in a list used for iteration. A timer ticks every shop's countdown and requests fresh
 * contents when it reaches zero. Purchases must pass CanBuyItem before a request is sent, stock is
 * decremented only when the server confirms, and changes are announced through events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shop's state as last received from the server, plus a refresh countdown recomputed against
/// TimeManager.SystemTime.
/// </summary>
public class ShopInfo
{
    private ShopType _type;
    private List<ShopItemInfo> _itemList;
    /// <summary>
    /// Scaled discount; ShopMgr stores BASE_DISCOUNT when no discount activity applies, and
    /// GetItemPrice turns it into a ratio.
    /// </summary>
    private int _discountNum;
    /// <summary>
    /// Seconds left until the next refresh, recomputed from _refreshTime by UpdateRefreshCD.
    /// </summary>
    private float _refreshCD;
    /// <summary>
    /// Absolute deadline in SystemTime units, set once per InitRefreshCD.
    /// </summary>
    private float _refreshTime;
    private int _level;
    private bool _isEnableSoulRefresh;
    private bool _isFreeRefresh;
    private int _freeRefreshTimes;
    private int _vipRefreshTimes;

    public ShopType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public List<ShopItemInfo> ItemList
    {
        get { return _itemList; }
        set { _itemList = value; }
    }

    public float RefreshCD
    {
        get { return _refreshCD; }
    }

    public int DiscountNum
    {
        get { return _discountNum; }
        set { _discountNum = value; }
    }

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    /// <summary>
    /// Derived from the free refresh count, so it is true while at least one free refresh remains.
    /// </summary>
    public bool IsFreeRefresh
    {
        get
        {
            return _freeRefreshTimes > 0;
        }
    }

    public int FreeRefreshTimes
    {
        get
        {
            return _freeRefreshTimes;
        }
        set
        {
            _freeRefreshTimes = value;
        }
    }

    public int VipFreeRefreshTimes
    {
        get
        {
            return _vipRefreshTimes;
        }
        set
        {
            _vipRefreshTimes = value;
        }
    }

    public bool IsEnableSoulRefresh
    {
        get
        {
            return _isEnableSoulRefresh;
        }
        set
        {
            _isEnableSoulRefresh = value;
        }
    }

    /// <summary>
    /// A negative value is clamped to 0 (logged in debug builds). For example, refreshCD 300 at
    /// SystemTime 1000 sets the deadline to 1300. A countdown of 0 makes RefreshCDTick request this
    /// shop again on each tick until a positive value arrives.
    /// </summary>
    public void InitRefreshCD(int refreshCD)
    {
        if (refreshCD < 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} shop Refresh CD error: {1}", _type, refreshCD));
            }

            refreshCD = 0;
        }

        _refreshCD = refreshCD;
        _refreshTime = refreshCD + Singleton<TimeManager>.Instance.SystemTime;
    }

    /// <summary>
    /// Once the countdown reaches 0 it stays there until InitRefreshCD runs again. With deadline
    /// 1300, SystemTime 1250 gives 50, and SystemTime 1310 is clamped to 0 rather than -10.
    /// </summary>
    public void UpdateRefreshCD()
    {
        if (_refreshCD > 0.0f)
        {
            _refreshCD = Mathf.Max(0.0f, _refreshTime - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    /// <summary>
    /// Matches on the item's Index field (the server's slot number), not its list position. An
    /// unmatched index logs in debug builds and returns null. ItemList must already be set.
    /// </summary>
    public ShopItemInfo GetItemByIndex(int index)
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            ShopItemInfo info = _itemList[i];

            if (info.Index == index)
            {
                return info;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Invalid item index: {0}", index));
        }

        return null;
    }
}

public class ShopMgr : GameSystem
{
    /// <summary>
    /// Discount value meaning "no activity discount"; CampMgr reports -1 when no discount applies,
    /// and that is replaced by this.
    /// </summary>
    public const int BASE_DISCOUNT = 10000;

    /// <summary>
    /// _shopDic and _shopList hold the same ShopInfo instances: the dictionary serves lookups by
    /// type, and the list serves ordered iteration in the tick and update loops.
    /// </summary>
    private Dictionary<ShopType, ShopInfo> _shopDic = new Dictionary<ShopType, ShopInfo>();
    private List<ShopInfo> _shopList = new List<ShopInfo>();
    /// <summary>
    /// Commodity catalog keyed by CommodityID; cached shop items whose ShopItemId is missing here
    /// are pruned when the catalog is replaced.
    /// </summary>
    private Dictionary<int, ShopBaseInfo> _shopBaseInfo = new Dictionary<int, ShopBaseInfo>();
    private int _puyuanShoppingTimes;
    /// <summary>
    /// Set when Puyuan shop contents or level change, and cleared only through
    /// ClearPuyuanShopInfoChangedFlag.
    /// </summary>
    private bool _isPuyuanShopInfoChanged;

    /// <summary>
    /// Kept so Destroy can cancel the repeating countdown timer.
    /// </summary>
    private TimerEvent _timerEvent;

    public event Callback OnShopBuyEvent;
    public event Callback<ShopType> OnShopInfoChangedEvent;
    public event Callback<ShopType> ShopDiscountChangedEvent;
    public event Callback<ShopType, ShopItemInfo> OnShopItemChangeEvent;
    public event Callback<ShopType> OnShopRefreshStateChangedEvent;
    public event Callback<int> OnPuyuanShoppingTimesChangeEvent;
    public event Callback OnPuyuanShopLevelChangeEvent;
    public event Callback OnShopRefreshTimeUpdateEvent;
    public event Callback PuyuanShopInfoChangedEvent;
    public event Callback BaseInfoChangedEvent;

    /// <summary>
    /// Registers RefreshCDTick with the timer manager on unscaled time, so countdowns keep running
    /// while the game's time scale is changed.
    /// </summary>
    public ShopMgr()
    {
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(1f, RefreshCDTick, 0, 1f, TimeType.Unscaled);
    }

    /// <summary>
    /// Mirrors Init, detaching every handler it attached, and checks each singleton for null before
    /// using it. The timer is cancelled and cleared so a second call does nothing.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;

        if (network != null)
        {
            var protocol = network.Protocol;
            protocol.OnResShopBaseInfoMessage -= ResShopBaseInfo;
            protocol.OnResShopInfoMessage -= ResShopInfo;
            protocol.OnResShopBuyMessage -= ResBuyShopItem;
            protocol.OnResShopPuyuanTimesMessage -= ResShopPuyuanTimes;
        }

        GameManager mgr = Singleton<GameManager>.Instance;

        if (mgr != null)
        {
            mgr.Mission.OnLevelRecordChangedEvent -= OnLeveRecordChanged;
            mgr.ItemMgr.OnItemInfoChangedEvent -= OnItemInfoChanged;
            mgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            mgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            mgr.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            mgr.CampMgr.OnActivityChangeEvent -= OnActivityChange;
            mgr.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }

        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    /// <summary>
    /// Must run before any shop responses arrive, because the response handlers are only attached
    /// here.
    /// </summary>
    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;

        protocol.OnResShopBaseInfoMessage += ResShopBaseInfo;
        protocol.OnResShopInfoMessage += ResShopInfo;
        protocol.OnResShopBuyMessage += ResBuyShopItem;
        protocol.OnResShopPuyuanTimesMessage += ResShopPuyuanTimes;

        GameManager mgr = Singleton<GameManager>.Instance;
        mgr.Mission.OnLevelRecordChangedEvent += OnLeveRecordChanged;
        mgr.ItemMgr.OnItemInfoChangedEvent += OnItemInfoChanged;
        mgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        mgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        mgr.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        mgr.CampMgr.OnActivityChangeEvent += OnActivityChange;
        mgr.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
    }

    /// <summary>
    /// Only a fresh login resets state: it clears the purchase count and every cached shop. The
    /// catalog is kept until the next base-info response replaces it.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }

        _puyuanShoppingTimes = 0;

        _shopDic.Clear();
        _shopList.Clear();
    }

    /// <summary>
    /// On the initial start, this first checks whether the level record unlocks the Puyuan shop.
    /// After a reconnect it requests contents for each shop whose system is unlocked, because the
    /// cache was cleared at login.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit == false)
        {
            return;
        }

        OnLeveRecordChanged();

        GameManager mgr = Singleton<GameManager>.Instance;

        if (mgr.IsReconnectLogin == true)
        {
            SystemUnlockMgr systemMgr = mgr.SystemUnLockMgr;

            if (systemMgr.IsSystemUnlock(SystemType.PuyuanShop))
            {
                ReqShopInfo(ShopType.PuyuanShop);
            }

            if (systemMgr.IsSystemUnlock(SystemType.Arena))
            {
                ReqShopInfo(ShopType.ArenaShop);
            }

            if (systemMgr.IsSystemUnlock(SystemType.Soultrial))
            {
                ReqShopInfo(ShopType.SoulTrialShop);
            }

            if (systemMgr.IsSystemUnlock(SystemType.Gang))
            {
                ReqShopInfo(ShopType.GangShop);
            }

            if (systemMgr.IsSystemUnlock(SystemType.Ranking))
            {
                ReqShopInfo(ShopType.RankingShop);
            }

            if (systemMgr.IsSystemUnlock(SystemType.WorldBoss))
            {
                ReqShopInfo(ShopType.WorldBossShop);
            }
        }
    }

    /// <summary>
    /// Opening any of the six shop-owning systems marks the AllShop entry unlocked; closing events
    /// are ignored.
    /// </summary>
    private void OnSystemUnlockStateChanged(SystemType type, bool isOpen, int offset)
    {
        if (type == SystemType.PuyuanShop ||
            type == SystemType.Arena ||
            type == SystemType.Soultrial ||
            type == SystemType.Gang ||
            type == SystemType.Ranking ||
            type == SystemType.WorldBoss)
        {
            if (isOpen == true)
            {
                var sys_mgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
                sys_mgr.UpdateSystemUnlockState(SystemType.AllShop, true);
            }
        }
    }

    /// <summary>
    /// Stores the server's count and raises the event only when the value actually changed.
    /// </summary>
    private void ResShopPuyuanTimes(Message msg)
    {
        ResShopPuyuanTimesMessage resMsg = msg as ResShopPuyuanTimesMessage;

        bool isInfoChanged = resMsg.Times != _puyuanShoppingTimes;

        _puyuanShoppingTimes = resMsg.Times;

        if ((isInfoChanged == true) && (OnPuyuanShoppingTimesChangeEvent != null))
        {
            OnPuyuanShoppingTimesChangeEvent(_puyuanShoppingTimes);
        }
    }

    /// <summary>
    /// Replaces the whole catalog. When a commodity ID appears twice, the first entry wins and the
    /// duplicate is logged in debug builds. Each cached shop's items are then pruned against the
    /// new catalog before listeners are told.
    /// </summary>
    private void ResShopBaseInfo(Message msg)
    {
        _shopBaseInfo.Clear();

        ResShopBaseInfoMessage resMsg = msg as ResShopBaseInfoMessage;
        List<ShopBaseInfo> list = resMsg.GetInfos();

        for (int i = 0; i < list.Count; i++)
        {
            ShopBaseInfo shopBaseInfo = list[i];

            if (_shopBaseInfo.ContainsKey(shopBaseInfo.CommodityID) == true)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("ResShopBaseInfoMessage shopInfo:{0} is already in _shopBaseInfoList", shopBaseInfo.CommodityID));
                }

                continue;
            }

            _shopBaseInfo.Add(shopBaseInfo.CommodityID, shopBaseInfo);
        }

        for (int i = 0; i < _shopList.Count; i++)
        {
            var shopInfo = _shopList[i];
            RemoveOldCacheItem(shopInfo.ItemList);

            var shopInfoClone = GetShopInfo(shopInfo.Type);
            RemoveOldCacheItem(shopInfoClone.ItemList);
        }

        if (BaseInfoChangedEvent != null)
        {
            BaseInfoChangedEvent();
        }
    }

    /// <summary>
    /// Removes items in place. The index steps back after RemoveAt so the element shifted into that
    /// slot is still checked. For example, with [A, B, C] and A missing: A is removed at 0, ii
    /// becomes -1 and then 0, and B is examined next.
    /// </summary>
    private void RemoveOldCacheItem(List<ShopItemInfo> itemList)
    {
        for (int ii = 0; ii < itemList.Count; ii++)
        {
            ShopItemInfo item = itemList[ii];

            if (_shopBaseInfo.ContainsKey(item.ShopItemId) == false)
            {
                itemList.RemoveAt(ii);
                ii--;
            }
        }
    }

    /// <summary>
    /// The first response for a type creates and registers its ShopInfo in both collections. Later
    /// responses reuse that object so existing references stay valid.
    /// </summary>
    private void ResShopInfo(Message msg)
    {
        ResShopInfoMessage resMsg = msg as ResShopInfoMessage;

        ShopType type = (ShopType)resMsg.Type;

        ShopInfo info = null;

        if (_shopDic.TryGetValue(type, out info) == false)
        {
            info = new ShopInfo();

            info.Type = type;

            _shopDic.Add(type, info);

            _shopList.Add(info);
        }

        // The item list is replaced wholesale, not merged.
        info.ItemList = resMsg.GetInfo();

        // Restarts the countdown from the server's value, which also stops the per-tick re-request
        // in RefreshCDTick.
        info.InitRefreshCD(resMsg.NextRefreshTime);

        //更新折扣数据
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;

        // -1 from CampMgr means no open discount activity for this shop, so the base discount is
        // used.
        int discountNum = campMgr.GetOpenedSystemParam(CampType.ShopDiscount, (int)type);

        info.DiscountNum = (discountNum == -1) ? BASE_DISCOUNT : discountNum;

        UpdateIsEnableSoulRefresh(info);

        // The message's free and VIP refresh counts are copied onto every cached shop, not just
        // the one in this response.
        foreach (var infoValue in _shopDic.Values)
        {
            infoValue.FreeRefreshTimes = resMsg.FreeRefreshTimes;
            infoValue.VipFreeRefreshTimes = resMsg.VipRefreshTimes;
        }

        // The Puyuan level is recomputed here because the player level may have risen while this
        // shop was not cached.
        if (type == ShopType.PuyuanShop)
        {
            UpdatePuyuanShopLevel();

            IsPuyuanShopInfoChanged = true;
        }

        if (OnShopInfoChangedEvent != null)
        {
            OnShopInfoChangedEvent(type);
        }
    }

    /// <summary>
    /// An Index above 0 confirms the purchase and removes one unit of stock locally. Any other
    /// value is treated as a failure and only logged in debug builds.
    /// </summary>
    private void ResBuyShopItem(Message msg)
    {
        ResShopBuyMessage resMsg = msg as ResShopBuyMessage;

        if (resMsg.Index > 0)
        {
            ReduceShopItemCount((ShopType)resMsg.Type, resMsg.Index, 1);

            if (OnShopBuyEvent != null)
            {
                OnShopBuyEvent();
            }
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("shopping failed：" + resMsg.Index.ToString());
            }
        }
    }

    /// <summary>
    /// Requests for shops whose system is still locked are dropped without any notice.
    /// </summary>
    public void ReqShopInfo(ShopType type)
    {
        if (IsShopOpen(type) == false)
        {
            return;
        }

        var msg = new ReqShopInfoMessage();
        msg.Type = (int)type;

        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);

        if (Global.LOG == true)
        {
            Debug.Log("Send ReqShopInfoMessage");
        }
    }

    /// <summary>
    /// Reached only through BuyShopItem, after CanBuyItem has returned Success.
    /// </summary>
    private void ReqBuyShopItem(ShopType type, int index)
    {
        var msg = new ReqShopBuyMessage();
        msg.Index = index;
        msg.Type = (int)type;

        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);

        if (Global.LOG == true)
        {
            Debug.Log("Send ReqShopBuyMessage index: " + index + " type: " + (int)type);
        }
    }

    /// <summary>
    /// The only check made here is that the shop is open.
    /// </summary>
    public void ReqRefreshShop(ShopType type)
    {
        if (IsShopOpen(type) == false)
        {
            return;
        }

        var msg = new ReqShopRefreshMessage();
        msg.Type = (int)type;

        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Advances every cached shop's countdown, re-requests each shop whose countdown is 0, and then
    /// notifies listeners once per tick so the UI can redraw timers.
    /// </summary>
    private void RefreshCDTick()
    {
        for (int i = 0; i < _shopList.Count; i++)
        {
            ShopInfo info = _shopList[i];

            info.UpdateRefreshCD();

            if (info.RefreshCD == 0.0f)
            {
                ReqShopInfo(info.Type);
            }
        }

        if (OnShopRefreshTimeUpdateEvent != null)
        {
            OnShopRefreshTimeUpdateEvent();
        }
    }

    /// <summary>
    /// Clamps the reduction so stock never goes below zero. For example, ResNum 0 with reduceCount
    /// 1 clamps reduceCount to 0, and stock stays 0.
    /// </summary>
    private void ReduceShopItemCount(ShopType type, int index, int reduceCount)
    {
        ShopItemInfo item = GetShopItem(type, index);

        if (item == null)
        {
            return;
        }

        if (item.ResNum < reduceCount)
        {
            reduceCount = item.ResNum;

            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Shop item count {0} is less than reduce count {1}!", item.ResNum, reduceCount));
            }
        }

        item.ResNum -= reduceCount;

        if (OnShopItemChangeEvent != null)
        {
            OnShopItemChangeEvent(type, item);
        }
    }

    /// <summary>
    /// Returns null if the shop is not cached or the index is not in it.
    /// </summary>
    public ShopItemInfo GetShopItem(ShopType type, int index)
    {
        ShopInfo shop = GetShopInfo(type);

        if (shop == null)
        {
            return null;
        }

        return shop.GetItemByIndex(index);
    }

    /// <summary>
    /// Checks only that the shop is open, the item exists and the player can afford its current
    /// price; stock and stack limits are not checked here.
    /// </summary>
    public bool CheckItemPrice(ShopType type, int index)
    {
        if (IsShopOpen(type) == false)
        {
            return false;
        }

        ShopItemInfo itemInfo = GetShopItem(type, index);

        if (itemInfo == null)
        {
            return false;
        }

        int itemPrice = GetItemPrice(type, itemInfo);

        ShopBaseInfo info = GetShopBaseInfo(itemInfo.ShopItemId);

        CurrencyType priceType = (CurrencyType)info.PriceType;

        int currencyCount = Singleton<GameManager>.Instance.MainPlayer.GetCurrency(priceType);

        if (currencyCount >= itemPrice)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Falls back to Gold when the item cannot be found.
    /// </summary>
    public CurrencyType GetItemCurrencyType(ShopType type, int index)
    {
        ShopItemInfo itemInfo = GetShopItem(type, index);

        if (itemInfo == null)
        {
            return CurrencyType.Gold;
        }

        ShopBaseInfo info = GetShopBaseInfo(itemInfo.ShopItemId);

        return (CurrencyType)info.PriceType;
    }

    /// <summary>
    /// Price is catalog price × discount ratio × premium, rounded to an int. Times − ResNum is the
    /// number already bought, and the premium is looked up for the next purchase. For example,
    /// Times 5 and ResNum 3 means 2 bought, so the premium for purchase 3 is used.
    /// </summary>
    public int GetItemPrice(ShopType shopType, ShopItemInfo item)
    {
        ConfigManager mgr = Singleton<ConfigManager>.Instance;

        ShopBaseInfo info = GetShopBaseInfo(item.ShopItemId);

        int leftBuyCount = info.Times - item.ResNum;

        float premium = mgr.StorePremiumConfig.GetPremium(info.PremiumType, leftBuyCount + 1);

        ShopInfo shopInfo = GetShopInfo(shopType);

        float discountRatio = shopInfo.DiscountNum * Global.INT_TO_FLOAT_FACTOR;

        return MathUtil.RoundToInt(info.Price * discountRatio * premium);
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure is returned: open, exists, in stock, in
    /// catalog, stack cap, currency. Stack example: selling 5 while holding 96 with Maxcount 100
    /// gives 101 &gt; 100, so MaxNum is returned.
    /// </summary>
    public CheckBuyResult CanBuyItem(ShopType type, int index)
    {
        if (IsShopOpen(type) == false)
        {
            return CheckBuyResult.NotOpen;
        }

        ShopItemInfo itemInfo = GetShopItem(type, index);

        if (itemInfo == null)
        {
            return CheckBuyResult.NotExist;
        }

        if (itemInfo.ResNum <= 0)
        {
            return CheckBuyResult.SellOut;
        }

        ShopBaseInfo info = GetShopBaseInfo(itemInfo.ShopItemId);

        if (info == null)
        {
            return CheckBuyResult.NotSell;
        }

        ItemInfo sellInfo = info.ShopItemDetail;

        int itemId = sellInfo.ItemId;
        int itemCount = Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId);

        ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);

        if ((sellInfo.ItemCount + itemCount) > itemConfig.Maxcount)
        {
            return CheckBuyResult.MaxNum;
        }

        int itemPrice = GetItemPrice(type, itemInfo);

        CurrencyType priceType = (CurrencyType)info.PriceType;

        int currencyCount = Singleton<GameManager>.Instance.MainPlayer.GetCurrency(priceType);

        if (currencyCount < itemPrice)
        {
            return CheckBuyResult.CurrencyNotEnough;
        }

        return CheckBuyResult.Success;
    }

    /// <summary>
    /// Sends the request only on Success. Local stock is untouched until ResBuyShopItem confirms
    /// the purchase.
    /// </summary>
    public CheckBuyResult BuyShopItem(ShopType type, int index)
    {
        CheckBuyResult result = CanBuyItem(type, index);

        if (result == CheckBuyResult.Success)
        {
            ReqBuyShopItem(type, index);
        }

        return result;
    }

    /// <summary>
    /// Picks one entry of the shop's configured Note array uniformly at random.
    /// </summary>
    public static int GetSellOutNoticeText(ShopType type)
    {
        var cfg = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        int rnd = UnityEngine.Random.Range(0, cfg.Note.Length);
        return cfg.Note[rnd];
    }

    /// <summary>
    /// Returns the player's ItemInfo for the shop's configured refresh item, which
    /// CanForceRefreshShop checks for a positive count.
    /// </summary>
    public static ItemInfo GetRefreshShopItem(ShopType type)
    {
        var cfg = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return Singleton<GameManager>.Instance.ItemMgr.GetItemInfo(cfg.RefreshItem);
    }
    
    /// <summary>
    /// Returns the same config field as GetRefreshItemId.
    /// </summary>
    public static int GetRefreshShopItemId(ShopType type)
    {
        var cfg = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return cfg.RefreshItem;
    }

    /// <summary>
    /// Soul cost of one refresh, as configured for this shop type.
    /// </summary>
    public static int GetRefreshShopSoulNum(ShopType type)
    {
        var cfg = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return cfg.RefreshSoul;
    }

    public static int GetRefreshItemId(ShopType type)
    {
        var cfg = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetConfigById((int)type);
        return cfg.RefreshItem;
    }

    /// <summary>
    /// An Item refresh needs at least one refresh item, and a Soul refresh needs Soul at or above
    /// the configured cost. The default None accepts either, trying the item first.
    /// </summary>
    public bool CanForceRefreshShop(ShopType type, RefreshShopType refreshType = RefreshShopType.None)
    {
        if (IsShopOpen(type) == false)
        {
            return false;
        }

        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;

        if (refreshType == RefreshShopType.Item)
        {
            ItemInfo info = GetRefreshShopItem(type);

            return info != null ? info.ItemCount > 0 : false;
        }
        else if (refreshType == RefreshShopType.Soul)
        {
            return player.PlayerInfo.Soul >= GetRefreshShopSoulNum(type);
        }
        else
        {
            ItemInfo info = GetRefreshShopItem(type);

            if (info != null && info.ItemCount > 0)
            {
                return true;
            }

            return player.PlayerInfo.Soul >= GetRefreshShopSoulNum(type);
        }
    }

    /// <summary>
    /// Logs a miss in debug builds and returns null. FindShopInfo is the silent variant for callers
    /// that expect a shop to be absent.
    /// </summary>
    public ShopInfo GetShopInfo(ShopType type)
    {
        ShopInfo info = null;

        if (_shopDic.TryGetValue(type, out info) == false)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find shop: " + type);
            }
        }

        return info;
    }

    public ShopInfo FindShopInfo(ShopType type)
    {
        ShopInfo info = null;

        _shopDic.TryGetValue(type, out info);

        return info;
    }

    /// <summary>
    /// Always reads StoreSetting row 1.
    /// </summary>
    public static StoreSetting ShopSetting
    {
        get
        {
            return Singleton<ConfigManager>.Instance.StoreSetting.GetConfigById(1);
        }
    }

    /// <summary>
    /// Nothing to do once the Puyuan shop is open. Otherwise the shop unlocks when the last cleared
    /// normal-difficulty level ID reaches ShopSetting.NeedLevel.
    /// </summary>
    public void OnLeveRecordChanged()
    {
        if (IsShopOpen(ShopType.PuyuanShop) == true)
        {
            return;
        }

        GameManager mgr = Singleton<GameManager>.Instance;

        bool isActive = mgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal) >= ShopSetting.NeedLevel;

        if (isActive == true)
        {
            mgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.PuyuanShop, true);
        }
    }

    /// <summary>
    /// The store config maps the item to the shop that uses it for refreshing (-1 if none). Its
    /// count change can alter CanForceRefreshShop, so that shop's refresh state is re-announced.
    /// </summary>
    private void OnItemInfoChanged(ItemInfo item, int oldCount)
    {
        int shopType = Singleton<ConfigManager>.Instance.StoreTypeConfig.GetShopTypeByRefreshItem(item.ItemId);

        if (shopType != -1)
        {
            if (OnShopRefreshStateChangedEvent != null)
            {
                OnShopRefreshStateChangedEvent((ShopType)shopType);
            }
        }
    }

    /// <summary>
    /// Only player level changes matter, since they can raise the Puyuan shop level.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type != PlayerAttributeType.Level)
        {
            return;
        }

        UpdatePuyuanShopLevel();
    }

    /// <summary>
    /// Climbs one level at a time while the next level's config exists and its CharacterLevel is at
    /// or below the player's level; the level never goes down. Example: Level 2, player level 30,
    /// config 3 needs 25 and config 4 needs 35, so the result is level 3.
    /// </summary>
    private void UpdatePuyuanShopLevel()
    {
        ShopInfo puyuanInfo = GetShopInfo(ShopType.PuyuanShop);

        if (puyuanInfo == null)
        {
            return;
        }

        StoreLevelConfigs configs = Singleton<ConfigManager>.Instance.StoreLevelConfig;
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;

        int oldLevel = puyuanInfo.Level;

        while (true)
        {
            StoreLevelConfig cfg = configs.FindConfigById(puyuanInfo.Level + 1);

            if (cfg == null)
            {
                break;
            }

            int playerLevel = player.PlayerInfo.PlayerLevel;

            if (cfg.CharacterLevel <= playerLevel)
            {
                ++puyuanInfo.Level;
            }
            else
            {
                break;
            }
        }

        // The dirty flag and the event fire only when at least one level was gained.
        if (oldLevel != puyuanInfo.Level)
        {
            IsPuyuanShopInfoChanged = true;

            if (OnPuyuanShopLevelChangeEvent != null)
            {
                OnPuyuanShopLevelChangeEvent();
            }
        }
    }

    /// <summary>
    /// Re-evaluates soul-refresh permission for every cached shop and notifies only those whose
    /// permission flipped.
    /// </summary>
    private void OnVipPrivilegeChange()
    {
        for (int i = 0; i < _shopList.Count; i++)
        {
            if (UpdateIsEnableSoulRefresh(_shopList[i]) == false)
            {
                continue;
            }

            if (OnShopRefreshStateChangedEvent != null)
            {
                OnShopRefreshStateChangedEvent(_shopList[i].Type);
            }
        }
    }

    /// <summary>
    /// Stores the VIP privilege's open state on the shop and returns true only if it differs from
    /// the previous value.
    /// </summary>
    private bool UpdateIsEnableSoulRefresh(ShopInfo shopInfo)
    {
        PrivilegeInfo info = GetShopVipInfo(shopInfo.Type);

        bool lastState = shopInfo.IsEnableSoulRefresh;

        shopInfo.IsEnableSoulRefresh = info.IsFunctionOpen();

        return lastState != shopInfo.IsEnableSoulRefresh;
    }

    /// <summary>
    /// Maps each shop type to its refresh privilege; any other type gets the VIP manager's
    /// InvalidPrivilegeInfo.
    /// </summary>
    public PrivilegeInfo GetShopVipInfo(ShopType type)
    {
        VipMgr mgr = Singleton<GameManager>.Instance.VipMgr;

        if (type == ShopType.PuyuanShop)
        {
            return mgr.GetVipInfo(PrivilegeID.PuyuanShopRefresh);
        }
        else if (type == ShopType.ArenaShop)
        {
            return mgr.GetVipInfo(PrivilegeID.ArenaShopRefresh);
        }
        else if (type == ShopType.SoulTrialShop)
        {
            return mgr.GetVipInfo(PrivilegeID.SoulTrialShopRefresh);
        }
        else if (type == ShopType.GangShop)
        {
            return mgr.GetVipInfo(PrivilegeID.GangShopRefresh);
        }
        else if (type == ShopType.RankingShop)
        {
            return mgr.GetVipInfo(PrivilegeID.RankingShopRefresh);
        }
        else if(type == ShopType.WorldBossShop)
        {
            return mgr.GetVipInfo(PrivilegeID.WorldBossRefresh);
        }

        return mgr.InvalidPrivilegeInfo;
    }

    /// <summary>
    /// Each shop's availability follows the unlock state of its owning system; any other type,
    /// including None, counts as closed.
    /// </summary>
    public bool IsShopOpen(ShopType type)
    {
        SystemUnlockMgr systemMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;

        if (type == ShopType.PuyuanShop)
        {
            return systemMgr.IsSystemUnlock(SystemType.PuyuanShop);
        }
        else if (type == ShopType.ArenaShop)
        {
            return systemMgr.IsSystemUnlock(SystemType.Arena);
        }
        else if (type == ShopType.GangShop)
        {
            return systemMgr.IsSystemUnlock(SystemType.Gang);
        }
        else if (type == ShopType.RankingShop)
        {
            return systemMgr.IsSystemUnlock(SystemType.Ranking);
        }
        else if (type == ShopType.SoulTrialShop)
        {
            return systemMgr.IsSystemUnlock(SystemType.Soultrial);
        }
        else if(type == ShopType.WorldBossShop)
        {
            return systemMgr.IsSystemUnlock(SystemType.WorldBoss);
        }

        return false;
    }

    /// <summary>
    /// Returns the first open shop in this priority order: Puyuan, Arena, Ranking, SoulTrial,
    /// WorldBoss. Returns None if none of these is open.
    /// </summary>
    public ShopType GetDefaultOpenShop()
    {
        SystemUnlockMgr sys_mgr = Singleton<GameManager>.Instance.SystemUnLockMgr;

        if (IsShopOpen(ShopType.PuyuanShop) == true)
        {
            return ShopType.PuyuanShop;
        }

        if (IsShopOpen(ShopType.ArenaShop) == true)
        {
            return ShopType.ArenaShop;
        }
        if (IsShopOpen(ShopType.RankingShop) == true)
        {
            return ShopType.RankingShop;
        }
        if (IsShopOpen(ShopType.SoulTrialShop) == true)
        {
            return ShopType.SoulTrialShop;
        }
        if (IsShopOpen(ShopType.WorldBossShop) == true)
        {
            return ShopType.WorldBossShop;
        }

        return ShopType.None;
    }

    public int PuyuanShoppingTimes
    {
        get
        {
            return _puyuanShoppingTimes;
        }
    }

    /// <summary>
    /// The setter raises PuyuanShopInfoChangedEvent only on an actual change, so repeated sets to
    /// true notify once until the flag is cleared.
    /// </summary>
    public bool IsPuyuanShopInfoChanged
    {
        get
        {
            return _isPuyuanShopInfoChanged;
        }
        private set
        {
            if (_isPuyuanShopInfoChanged == value)
            {
                return;
            }

            _isPuyuanShopInfoChanged = value;

            if (PuyuanShopInfoChangedEvent != null)
            {
                PuyuanShopInfoChangedEvent();
            }
        }
    }

    public void ClearPuyuanShopInfoChangedFlag()
    {
        IsPuyuanShopInfoChanged = false;
    }

    /// <summary>
    /// A bulk activity change recomputes every activity-driven setting this manager tracks.
    /// </summary>
    private void OnActivitiesChange()
    {
        UpdateShopDiscountActivity();
        UpdateShopFreeRefresh();
    }

    private void OnActivityChange(CampType type)
        {
        if (type == CampType.ShopDiscount)
        {
            UpdateShopDiscountActivity();
        }
        else if (type == CampType.ShopFreeRefresh)
        {
            UpdateShopFreeRefresh();
        }
    }

    /// <summary>
    /// Only cached shops are updated. A shop first received later picks up its discount in
    /// ResShopInfo. The event fires only for shops whose value changed.
    /// </summary>
    private void UpdateShopDiscountActivity()
    {
        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;

        for (int i = 0; i < _shopList.Count; i++)
        {
            ShopInfo info = _shopList[i];

            int discountNum = BASE_DISCOUNT;

            int refVal = campMgr.GetOpenedSystemParam(CampType.ShopDiscount, (int)info.Type);

            if (refVal != -1)
            {
                discountNum = refVal;
            }

            if (info.DiscountNum != discountNum)
            {
                info.DiscountNum = discountNum;

                if (ShopDiscountChangedEvent != null)
                {
                    ShopDiscountChangedEvent(info.Type);
                }
            }
        }
    }

    private void UpdateShopFreeRefresh()
    {
    }

    /// <summary>
    /// Returns null on a miss, logged in debug builds; callers such as CanBuyItem treat null as not
    /// for sale.
    /// </summary>
    public ShopBaseInfo GetShopBaseInfo(int id)
    {
        ShopBaseInfo info = null;

        if (_shopBaseInfo.TryGetValue(id, out info) == false)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can't find ShopBaseInfo:{0}", id));
            }
        }

        return info;
    }

    /// <summary>
    /// Silent existence check that does not produce the debug warning of GetShopBaseInfo.
    /// </summary>
    public bool IsExistShopBaseInfo(int id)
    {
        return _shopBaseInfo.ContainsKey(id);
    }
}

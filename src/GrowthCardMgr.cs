/*
 * Tracks the growth-card commodities offered by the recharge manager, holds each card's purchase
 * count and matched condition, and keeps one flag saying whether any card is usable now. Init
 * subscribes to recharge and player events. Recharge init builds the card list with zeroed values,
 * commodity info then fills in purchase state, and purchases and server use replies update single
 * cards. Every update re-checks usability and raises the change event only when the combined flag
 * flips. InitGrowthCard must run before OnInitCommodityInfo or OnPurchaseCommodity, because those
 * only update cards already in the list.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 成长卡 系统
/// </summary>
public class GrowthCardMgr : GameSystem
{
    /// <summary>
    /// 使用成长卡事件
    /// cardId 成长卡ID
    /// isExpiry 是否已经过期
    /// learValue 剩余数值
    /// </summary>
    public event Callback<int, bool, int> OnUseGrowthCardEvent;

    /// <summary>
    /// 是否有可用成长卡的变化
    /// </summary>
    public event Callback OnCanUseGrowthCardChangedEvent;

    /// <summary>
    /// Raised after a purchased growth card has been applied to its cached entry, with the
    /// commodity id.
    /// </summary>
    public event Callback<int> OnPurchasedGrowthCardEvent;

    /// <summary>
    /// Holds one entry per growth-card commodity, rebuilt on each recharge init; lookups scan it by
    /// CommodityId.
    /// </summary>
    private List<GrowthCard> _growthCardList = new List<GrowthCard>();

    /// <summary>
    /// 领取的奖励物品列表
    /// </summary>
    private List<RewardItem> _rewardItemList = new List<RewardItem>();

    private List<GrowthCardInfo> _growthCardInfos;

    /// <summary>
    /// Backing value for IsCanUseGrowthCard; it starts false until the first usability check.
    /// </summary>
    private bool _isCanUseGrowthCard;

    public GrowthCardMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        // The server's reply to a use request arrives here; Destroy removes this handler again.
        protocol.OnResUseGrowthCardMessage += ResUseGrowthCard;
    }

    public bool IsCanUseGrowthCard
    {
        get { return _isCanUseGrowthCard; }
        // The event fires only on a real change, so recomputing the same result repeatedly stays
        // silent.
        private set
        {
            if (_isCanUseGrowthCard == value)
                return;
            _isCanUseGrowthCard = value;
            if (OnCanUseGrowthCardChangedEvent != null)
                OnCanUseGrowthCardChangedEvent();
        }
    }

    /// <summary>
    /// Each singleton is null-checked before unsubscribing, and nothing is detached from one whose
    /// instance is absent.
    /// </summary>
    public override void Destroy()
    {
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            unityNetWork.Protocol.OnResUseGrowthCardMessage -= ResUseGrowthCard;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.RechargeMgr.InitEvent -= OnInit;
            gameManager.RechargeMgr.OnInitCommodityInfoEvent -= OnInitCommodityInfo;
            gameManager.RechargeMgr.OnPurchaseCommodityEvent -= OnPurchaseCommodity;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChanged;
            gameManager.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
        }
    }

    /// <summary>
    /// Unlike Destroy, this assumes GameManager, its RechargeMgr and MainPlayer all exist.
    /// </summary>
    public override void Init()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.RechargeMgr.InitEvent += OnInit;
        gameManager.RechargeMgr.OnInitCommodityInfoEvent += OnInitCommodityInfo;
        gameManager.RechargeMgr.OnPurchaseCommodityEvent += OnPurchaseCommodity;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameManager.MainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChanged;
        gameManager.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;
    }

    /// <summary>
    /// On the first start only, pushes the system unlock state from the current card list.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
            return;
        UpdateSystemUnlockState();
    }

    /// <summary>
    /// Only character unlocks can change card conditions here; other character changes are ignored.
    /// </summary>
    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (changeType != CharacterChangedType.Unlock)
            return;
        UpdateCanUseState();
    }

    /// <summary>
    /// Any fight ability change, whatever its size, triggers a full usability re-check.
    /// </summary>
    private void OnFightAbilityChanged(int changeValue)
    {
        UpdateCanUseState();
    }

    /// <summary>
    /// Only growth level changes are relevant; other attributes return early.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (type != PlayerAttributeType.GrowthLv)
            return;
        UpdateCanUseState();
    }

    private void OnInit()
    {
        InitGrowthCard();
    }

    private void InitGrowthCard()
    {
        // Clearing first keeps repeated recharge inits from adding duplicate cards.
        _growthCardList.Clear();
        List<RechargeBaseInfo> commidityList = Singleton<GameManager>.Instance.RechargeMgr.AllCommidityList;
        for (int i = 0; i < commidityList.Count; i++)
        {
            RechargeBaseInfo info = commidityList[i];
            CommodityType commodityType = (CommodityType) info.CommodityType;
            if (commodityType != CommodityType.GrowthCard)
            {
                continue;
            }

            // New cards start with zero purchases and zero matched condition until commodity info
            // arrives.
            GrowthCard growthCard = new GrowthCard(info.CommodityId, 0, 0);
            _growthCardList.Add(growthCard);
        }
    }

    /// <summary>
    /// Updates the first card with this id. If none matches, nothing is changed, but usability is
    /// still recomputed.
    /// </summary>
    private void UpdateGrowthCardInfo(int commodityId, int matchedCondition, int purchasedTimes)
    {
        for (int i = 0; i < _growthCardList.Count; i++)
        {
            GrowthCard growthCard = _growthCardList[i];
            if (growthCard.CommodityId == commodityId)
            {
                growthCard.PurchasedTimes = purchasedTimes;
                growthCard.MatchedCondition = matchedCondition;
                break;
            }
        }

        UpdateCanUseState();
    }

    /// <summary>
    /// The loop does not stop at the first usable card, because UpdateUsabilityState must refresh
    /// every card's cached state. For example, with three cards where only the second is OK, all
    /// three are refreshed and the flag becomes true.
    /// </summary>
    private void UpdateCanUseState()
    {
        bool isCanUse = false;
        for (int i = 0; i < _growthCardList.Count; i++)
        {
            GrowthCard growthCard = _growthCardList[i];
            growthCard.UpdateUsabilityState();
            if(growthCard.UsabilityState == GrowthCardUsability.OK)
            {
                isCanUse = true;
            }
        }
        this.IsCanUseGrowthCard = isCanUse;
    }

    #region 使用成长卡
    /// <summary>
    /// Copies the card's matched rewards before UpdateGrowthCardInfo overwrites MatchedCondition
    /// with UsedValue. The purchase count is passed through unchanged, and UsedValue is also sent
    /// as the event's third argument.
    /// </summary>
    private void ResUseGrowthCard(Message msg)
    {
        ResUseGrowthCardMessage useResUsed = msg as ResUseGrowthCardMessage;
        GrowthCard growthCard = GetGrowthCard(useResUsed.CardId);
        this.UpdateGrowthCardReward(growthCard);
        this.UpdateGrowthCardInfo(useResUsed.CardId, useResUsed.UsedValue, growthCard.PurchasedTimes);
        UpdateSystemUnlockState();
        if (OnUseGrowthCardEvent != null)
        {
            OnUseGrowthCardEvent(useResUsed.CardId, growthCard.IsExpiry, useResUsed.UsedValue);
        }
    }

    /// <summary>
    /// Sets the system as unlocked when at least one card is not expired. With an empty list, or
    /// with every card expired, it sets false.
    /// </summary>
    private void UpdateSystemUnlockState()
    {
        bool hasUnlockThemAll = true;
        for (int i = 0; i < _growthCardList.Count; i++)
        {
            GrowthCard growthCard = _growthCardList[i];
            if (!growthCard.IsExpiry)
            {
                hasUnlockThemAll = false;
                break;
            }
        }

        SystemUnlockMgr systemUnlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        systemUnlockMgr.UpdateSystemUnlockState(SystemType.GrowthCardMgr, !hasUnlockThemAll, 0);
    }

    /// <summary>
    /// 请求使用成长卡
    /// </summary>
    /// <param name="commodityId">商品ID</param>
    /// <returns>成长卡使用情况，不为OK时表示无法使用</returns>
    public GrowthCardUsability ReqUseGrowthCard(int commodityId)
    {
        // Reads the usability cached by the last UpdateCanUseState without recomputing it. The
        // same value is returned whether or not a message was sent.
        GrowthCard growthCard = GetGrowthCard(commodityId);
        GrowthCardUsability usability = growthCard.UsabilityState;
        if (usability == GrowthCardUsability.OK)
        {
            ReqUseGrowthCardMessage useMessage = new ReqUseGrowthCardMessage();
            useMessage.CardId = commodityId;
            Singleton<UnityNetWork>.Instance.SendMessage(useMessage, false);
        }
        return usability;
    }
    #endregion

    public List<RewardItem> RewardItemList
    {
        get { return _rewardItemList; }
    }

    public List<GrowthCard> GrowthCardList
    {
        get { return _growthCardList; }
    }

    /// <summary>
    /// Orders rewards by ascending itemId.
    /// </summary>
    private static int SortRewardItem(RewardItem a, RewardItem b)
    {
        return a.itemId < b.itemId ? -1 : 1;
    }

    /// <summary>
    /// Replaces the contents in place, so callers holding RewardItemList see the new rewards.
    /// </summary>
    private void UpdateGrowthCardReward(GrowthCard growthCard)
    {
        _rewardItemList.Clear();
        _rewardItemList.AddRange(growthCard.MatchedRewardItemList);
        _rewardItemList.Sort(SortRewardItem);
    }

    /// <summary>
    /// A card with server info counts as bought once and takes UsedValue as its matched condition.
    /// A card without info is reset to zero for both.
    /// </summary>
    private void OnInitCommodityInfo()
    {
        RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
        for (int i = 0; i < _growthCardList.Count; i++)
        {
            GrowthCard growthCard = _growthCardList[i];
            int purchasedTimes = 0;
            int matchedCondition = 0;
            GrowthCardInfo info = rechargeMgr.GetGrowthCardInfo(growthCard.CommodityId);
            if(info != null)
            {
                purchasedTimes = 1;
                matchedCondition = info.UsedValue;
            }
            growthCard.PurchasedTimes = purchasedTimes;
            growthCard.MatchedCondition = matchedCondition;
        }

        this.UpdateCanUseState();
    }

    /// <summary>
    /// Keeps the card's current matched condition and takes only the new purchase count from the
    /// event.
    /// </summary>
    private void OnPurchaseCommodity(int commodityId, CommodityType commodityType, int purchasedTimes)
    {
        if(commodityType != CommodityType.GrowthCard)
        {
            return;
        }
        GrowthCard growthCard = GetGrowthCard(commodityId);
        UpdateGrowthCardInfo(commodityId, growthCard.MatchedCondition, purchasedTimes);

        if(OnPurchasedGrowthCardEvent != null)
        {
            OnPurchasedGrowthCardEvent(commodityId);
        }
    }

    /// <summary>
    /// Linear search by commodity id. It returns null when no card matches, with a warning logged
    /// only in debug builds.
    /// </summary>
    public GrowthCard GetGrowthCard(int commodityId)
    {
        for (int i = 0; i < _growthCardList.Count; i++)
        {
            GrowthCard growthCard = _growthCardList[i];
            if(growthCard.CommodityId == commodityId)
            {
                return growthCard;
            }
        }

        if(Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find growthCard:{0}", commodityId));
        }
        return null;
    }
}

/*
 * Keeps one MonthCard per card commodity and keeps their purchase and validity state current.
 * RechargeMgr's init event builds the list, its commodity info event fills purchases and remaining
 * time, and purchase events and server time messages update single cards. A recurring timer counts
 * each validity card down from its stored end time and reports added, changed-day and expired
 * cards through OnMonthCardValidityChangedEvent. The list must be built before the other handlers
 * run, since they all look cards up in it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonthCardMgr : GameSystem {
  /// <summary>
  /// Add means a card became active, UpdateDay means its remaining day count changed or it was
  /// renewed, and Remove means its validity ran out.
  /// </summary>
  public enum ValidityChangedType {
    None,
    Add,
    UpdateDay,
    Remove
  }
  /// <summary>
  /// Arguments are the commodity id, the change kind and the remaining seconds.
  /// </summary>
  public event Callback<int,ValidityChangedType, int> OnMonthCardValidityChangedEvent;
  /// <summary>
  /// Arguments are the commodity id and the card's IsExpiry value after the purchase.
  /// </summary>
  public event Callback<int, bool> OnPurchasedMonthCardEvent;
  /// <summary>
  /// Raised once per tick, after all cards are updated.
  /// </summary>
  public event Callback OnMonthCardTickEvent;
  private TimerEvent _timerEvent;
  /// <summary>
  /// Server flag for the free privilege card; once set, ReqGetFreePrivilegeCard sends nothing.
  /// </summary>
  private bool _isUsedFreePrivilegeCard;
  public bool IsUsedFreePrivilegeCard {
    get { return this._isUsedFreePrivilegeCard; }
    private set {
      if (this._isUsedFreePrivilegeCard == value) {
        return;
      }
      this._isUsedFreePrivilegeCard = value;
    }
  }
  private List<MonthCard> _monthCardList = new List<MonthCard>();
  /// <summary>
  /// Network handlers are added here; RechargeMgr handlers and the timer are added in Init, and
  /// Destroy removes both.
  /// </summary>
  public MonthCardMgr() {
    Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
    protocol.OnResMonthCardTimeMessage += this.ResMonthCardTime;
    protocol.OnResFreePrivilegeStateMessage += this.ResFreePrivilegeState;
 }
 public override void Destroy() {
    UnityNetWork net = Singleton<UnityNetWork>.Instance;
    if (net != null) {
      net.Protocol.OnResMonthCardTimeMessage -= this.ResMonthCardTime;
      net.Protocol.OnResFreePrivilegeStateMessage -= this.ResFreePrivilegeState;
    }
    GameManager gameManager = Singleton<GameManager>.Instance;
    if (gameManager != null) {
      gameManager.RechargeMgr.InitEvent -= this.OnInit;
      gameManager.RechargeMgr.OnInitCommodityInfoEvent -= this.OnInitCommodityInfo;
      gameManager.RechargeMgr.OnPurchaseCommodityEvent -= this.OnPurchaseCommodity;
    }
    if (this._timerEvent != null) {
      this._timerEvent.Cancel();
      this._timerEvent = null;
    }
  }
  /// <summary>
  /// Starts the recurring Tick timer, which changes no card until the list is built and given
  /// validity.
  /// </summary>
  public override void Init() {
    GameManager gameManager = Singleton<GameManager>.Instance;
    gameManager.RechargeMgr.InitEvent += this.OnInit;
    gameManager.RechargeMgr.OnInitCommodityInfoEvent += this.OnInitCommodityInfo;
    gameManager.RechargeMgr.OnPurchaseCommodityEvent += this.OnPurchaseCommodity;
    this._timerEvent = Singleton<TimerEventMgr>.Instance.Add(0f, this.Tick, 0, 1f, TimeType.Unscaled);
  }
  public override void OnLogin(bool isInit) {
    if (!isInit) {
      return;
    }
  }
  private void OnInit() {
    this.InitMonthCard();
  }
  /// <summary>
  /// Rebuilds the list from scratch, skipping commodities that map to None; every card starts
  /// unbought with zero validity until OnInitCommodityInfo or a server message fills it.
  /// </summary>
  private void InitMonthCard() {
    this._monthCardList.Clear();
    List<RechargeBaseInfo> list = Singleton<GameManager>.Instance.RechargeMgr.AllCommidityList;
    for (int i = 0; i < list.Count; i++) {
      RechargeBaseInfo info = list[i];
      MonthCard.MonthCardType cardType = this.GetMonthCardType((CommodityType)info.CommodityType);
      if (cardType == MonthCard.MonthCardType.None) {
        continue;
      }
      MonthCard card = new MonthCard(info.CommodityId, 0f, 0, cardType);
      this._monthCardList.Add(card);
    }
  }
  private MonthCard.MonthCardType GetMonthCardType(CommodityType commodityType) {
    MonthCard.MonthCardType type = MonthCard.MonthCardType.None;
    switch (commodityType) {
      case CommodityType.MonthCard:
        type = MonthCard.MonthCardType.Normal;
        break;
      case CommodityType.PermanentMonthCard:
        type = MonthCard.MonthCardType.Permanent;
        break;
      case CommodityType.Privilege:
        type = MonthCard.MonthCardType.Privilege;
        break;
      default:
        type = MonthCard.MonthCardType.None;
        break;
    }
    return type;
  }
  /// <summary>
  /// Updates the first card with this id; for a validity card with time left, it stores the end
  /// time, so validity 172800 at SystemTime 1000 gives end time 173800 and a day count of 3.
  /// </summary>
  private void UpdateMonthCardInfo(int commodityId, int purchasedTimes, float validity) {
    for (int i = 0; i < this._monthCardList.Count; i++) {
      MonthCard card = this._monthCardList[i];
      if (card.CommodityId == commodityId) {
        card.PurchasedTimes = purchasedTimes;
        card.Validity = validity;
        if (card.IsValidityCard && validity > 0) {
          card.MonthCardTimeLeft = card.Validity + Singleton<TimeManager>.Instance.SystemTime;
          card.MonthCardLeftDay = card.LeftDay;
        }
        break;
      }
    }
  }
  /// <summary>
  /// A card with a MonthCardInfo counts as bought once and takes its LastTime as validity; a card
  /// without one is reset to zero.
  /// </summary>
  private void OnInitCommodityInfo() {
    RechargeMgr rechargeMgr = Singleton<GameManager>.Instance.RechargeMgr;
    for (int i = 0; i < this._monthCardList.Count; i++) {
      MonthCard card = this._monthCardList[i];
      int purchasedTimes = 0;
      float validity = 0f;
      MonthCardInfo info = rechargeMgr.GetMonthCardInfo(card.CommodityId);
      if (info != null) {
        purchasedTimes = 1;
        validity = info.LastTime;
      }
      card.PurchasedTimes = purchasedTimes;
      card.Validity = validity;
      if (card.IsValidityCard && validity > 0) {
        card.MonthCardTimeLeft = card.Validity + Singleton<TimeManager>.Instance.SystemTime;
        card.MonthCardLeftDay = card.LeftDay;
      }
    }
  }
  /// <summary>
  /// Non-card purchases are ignored. The card's current validity is passed back unchanged, so a
  /// purchase only updates the count, and new validity arrives through ResMonthCardTime.
  /// </summary>
  private void OnPurchaseCommodity(int commodityId, CommodityType commodityType, int purchasedTimes) {
    if (this.GetMonthCardType(commodityType) == MonthCard.MonthCardType.None) {
      return;
    }
    MonthCard card = this.GetMonthCard(commodityId);
    this.UpdateMonthCardInfo(commodityId, purchasedTimes, card.Validity);
    if (this.OnPurchasedMonthCardEvent != null) {
      this.OnPurchasedMonthCardEvent(commodityId, card.IsExpiry);
    }
  }
  private static int SortItem(RewardItem a, RewardItem b) {
    return a.itemId < b.itemId ? -1 : 1;
  }
  /// <summary>
  /// Active status is read before the update, so a first activation is reported as Add and a
  /// renewal of an active card as UpdateDay; the card is then marked bought with the server's
  /// LastTime.
  /// </summary>
  private void ResMonthCardTime(Message msg) {
    ResMonthCardTimeMessage regMsg = msg as ResMonthCardTimeMessage;
    int id = regMsg.CardId;
    MonthCard card = this.GetMonthCard(id);
    bool isHasMonthCard = this.HasMonthCard(card.Type);
    this.UpdateMonthCardInfo(regMsg.CardId, 1, regMsg.LastTime);
    ValidityChangedType changedType = isHasMonthCard ? ValidityChangedType.UpdateDay : ValidityChangedType.Add;
    if (this.OnMonthCardValidityChangedEvent != null) {
      this.OnMonthCardValidityChangedEvent(regMsg.CardId,changedType, regMsg.LastTime);
    }
  }
  private void ResFreePrivilegeState(Message msg) {
    ResFreePrivilegeStateMessage regMsg = msg as ResFreePrivilegeStateMessage;
    this.IsUsedFreePrivilegeCard = regMsg.Used == 1;
  }
  /// <summary>
  /// Returns without a request once the server has reported the card as used.
  /// </summary>
  public void ReqGetFreePrivilegeCard() {
    if (this.IsUsedFreePrivilegeCard) {
      return;
    }
    ReqGetFreePrivilegeCardMessage msg = new ReqGetFreePrivilegeCardMessage();
    Singleton<UnityNetWork>.Instance.SendMessage(msg);
  }
  /// <summary>
  /// Cards with no time left are skipped, so each card reports Remove only once. Validity is
  /// recomputed as end time minus now. A day change gives UpdateDay, but crossing to zero or below
  /// gives Remove instead, and the event carries validity truncated to an int.
  /// </summary>
  private void Tick() {
    for (int i = 0; i < this._monthCardList.Count; i++) {
      MonthCard card = this._monthCardList[i];
      if (!card.IsValidityCard || card.Validity <= 0) {
        continue;
      }
      float oldValidityLeft = card.Validity;
      card.Validity = card.MonthCardTimeLeft - Singleton<TimeManager>.Instance.SystemTime;
      int leftDay = card.LeftDay;
      ValidityChangedType changedType = ValidityChangedType.None;
      if (leftDay != card.MonthCardLeftDay) {
        card.MonthCardLeftDay = leftDay;
        changedType = ValidityChangedType.UpdateDay;
      }
      if (oldValidityLeft > 0 && card.Validity <= 0) {
        changedType = ValidityChangedType.Remove;
      }
      if (changedType != ValidityChangedType.None && this.OnMonthCardValidityChangedEvent != null) {
        this.OnMonthCardValidityChangedEvent(card.CommodityId,changedType, (int)card.Validity);
      }
    }
    if (this.OnMonthCardTickEvent != null) {
      this.OnMonthCardTickEvent();
    }
  }
  /// <summary>
  /// Returns the first card with this id, or null after a debug warning.
  /// </summary>
  public MonthCard GetMonthCard(int commodityId) {
    for (int i = 0; i < this._monthCardList.Count; i++) {
      MonthCard card = this._monthCardList[i];
      if (card.CommodityId == commodityId) {
        return card;
      }
    }
    if (Global.DEBUG) {
      Debug.LogWarning(string.Format("Can't find monthCard:{0}", commodityId));
    }
    return null;
  }
  /// <summary>
  /// Returns the first card of this type, or null after a debug warning.
  /// </summary>
  public MonthCard GetMonthCard(MonthCard.MonthCardType type) {
    for (int i = 0; i < this._monthCardList.Count; i++) {
      MonthCard card = this._monthCardList[i];
      if (card.Type == type) {
        return card;
      }
    }
    if (Global.DEBUG) {
      Debug.LogWarning(string.Format("Can't find monthCard,monthCardType:{0}", type));
    }
    return null;
  }
  /// <summary>
  /// Normal and Privilege cards need a purchase and validity left, Permanent needs only a purchase,
  /// and a missing card counts as not owned.
  /// </summary>
  public bool HasMonthCard(MonthCard.MonthCardType type) {
    bool result = false;
    MonthCard card = this.GetMonthCard(type);
    if (card == null) {
      return false;
    }
    if (type == MonthCard.MonthCardType.Normal) {
      result = card.PurchasedTimes > 0 && card.Validity > 0;
    } else if (type == MonthCard.MonthCardType.Permanent) {
      result = card.PurchasedTimes > 0;
    } else if (type == MonthCard.MonthCardType.Privilege) {
      result = card.PurchasedTimes > 0 && card.Validity > 0;
    }
    return result;
  }
  public bool HasPrivilegeCard {
    get { return this.HasMonthCard(MonthCard.MonthCardType.Privilege); }
  }
}

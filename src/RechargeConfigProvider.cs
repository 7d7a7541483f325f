/// <summary>
/// Holds a recharge outcome, plus enums for purchase failure reasons, purchase preconditions and
/// bingo results. PurchasePrecondition starts at 1, so zero names no precondition.
/// </summary>
public struct RechargeResult
{
    public string orderId;
    public int commodityId;
    public float currencyAmount;

    public bool isSuccess;
}

public enum PurchaseFailedType
{
    None,
    CommodityExpiry,
    NotMeetPurchasePrecondition,
    SoulNotEnough,
    RechargeNotOpen,
    ForbiddenRecharge,
    CommodityNotOnSell,
}

public enum PurchasePrecondition
{
    PurchasedCommodity = 1,
    VipLevel = 2,
}

public enum RechargeSoulBingoResult
{
    Success,
    SoulBingoTimesNotEnough,
    BaseRewardRatioActivityNotOpen,
}

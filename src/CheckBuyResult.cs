/// <summary>
/// 服务器端购买物品校验结果
/// </summary>
public enum CheckBuyResult
{
    /// <summary>
    /// Success is 0; NotSell is the last code at 6.
    /// </summary>
    Success,
    NotOpen,
    NotExist,
    SellOut,
    MaxNum, //达到单个物品单人购买快人次上限
    CurrencyNotEnough, //货币不足
    NotSell,
}

/// <summary>
/// Camp type ids fall in blocks: 0 to 7, 100 to 112, 10001 to 10002 and 20001 to 20009. Names
/// shared with CampType keep the same values; CostPower, Crush and COMMON are absent here, and
/// 20007 to 20009 are extra.
/// </summary>
public enum CampTypeExtend
{
    None,
    Pay,
    Consume,
    Exchange,
    Login,
    VipLevel,//VIP该活动活动结依然有效
    Announcement,
    Ranking,

    //假称号,和称号绑定
    //以容差开发者模式，称号和假称号的绑定数值保存在联系人：
    //Excel\01分配表\02称号与假称号.xlsx
    FightReward = 100,
    ButterflyCount,
    CookExtraProfit,
    ShopFreeRefresh,
    GangBagDiscount,
    GangBagBuyTimes,
    ShopDiscount,
    LotteryDiscount,
    ArenaBuyTimesCostDiscount,
    SpecialTrainingBombDiscount,
    RechargeBaseRewardRatio,
    RandomReward,
    LoginContinue,

    OldPlayerPay = 10001,
    OldPlayerLogin = 10002,

    RechargeLimit = 20001,
    LimitCharge = 20002,
    RechargeDaysGold = 20003,
    HongBao = 20004,


    CharacterPower = 20005,
    CharacterPowerRecharge = 20006,

    newRechargeLimit = 20007,
    newLimitCharge = 20008,
    newRechargeDaysGold = 20009,
}

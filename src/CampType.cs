public enum CampType
{
    None,
    Pay,
    Consume,
    Exchange,
    Login,
    VipLevel,//VIP该活动活动结依然有效
    Announcement,
    Ranking,
    CostPower,

    //假称号,和称号绑定
    //以容差开发者模式，称号和假称号的绑定数值保存在联系人：
    //Excel\01分配表\02称号与假称号.xlsx
    FightReward = 100,
    /// <summary>
    /// Implicit after FightReward: ButterflyCount is 101, up to LoginContinue at 112.
    /// </summary>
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

    /// <summary>
    /// Explicit values from here on; 10003 to 10005 have no member.
    /// </summary>
    OldPlayerPay = 10001,
    OldPlayerLogin = 10002,
    Crush = 10006,

    RechargeLimit = 20001,
    LimitCharge = 20002,
    RechargeDaysGold = 20003,
    HongBao = 20004,

    CharacterPower = 20005,
    CharacterPowerRecharge = 20006,
    COMMON = 1, // read back as CampEntranceType.Normal from the low 16 bits of a packed panel param
}

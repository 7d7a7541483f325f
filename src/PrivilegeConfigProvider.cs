/// <summary>
/// Values carry explicit numbers; 1–34 are value privileges, 101+ unlock features, and 30–32 are
/// skipped, so keep existing numbers when adding entries.
/// </summary>
public enum PrivilegeID
{
    //数值
    BuyHealth = 1,//购买体力
    BuyGold = 2,//购买金币
    FillSign = 3,//签到补签
    DetinyRefreshTimes = 4,//残局次数刷新
    LotterySpecial = 5,//高级魂武抽奖
    FastDailyMission = 6,//加速日常任务
    FreeWorldSpeak = 7,//免费世界传音
    BuyGangGift = 8,//购买工会礼包
    ButterflyRefreshCD = 9,//翩翩献力刷新CD
    PuyuanShopRefresh = 10,//普渊商店刷新
    ArenaShopRefresh = 11,//竞技商店刷新
    SoulTrialShopRefresh = 12,//魂试商店刷新
    GangShopRefresh = 13,//工会商店刷新
    RedoCook = 14,//重做菜肴
    HotspringGameTimes = 15,//温泉游戏次数
    SoulHotspring = 16,//消耗魂玉进入温泉
    LimitArenaResetTimes = 17,//重置拼将次数
    SoulTrialResetTimes = 18,//重置魂试次数
    AutoBattle = 19,//自动战斗
    BuyMemoryRoadTimes = 20,//购买忆昔路次数
    RankingShopRefresh = 21,//排位商店刷新
    MaxMopSoulTrialLevel = 22,//快扫魂试
    MopLimitArena = 23,//快扫拼将
    OneKeySpecialTraning = 24,//一键特训
    EatFoodMaxStoreTimes = 25,//吃荤菜-吃素菜-最大缓存数
    MopDestiny = 26,//快速扫荡残局
    FastMopUnlimitFight = 27,//快速扫荡异样的世界
    TakeTenBath = 28,//温泉连泡10次
    RechargeBingoTimes = 29,//额外充值宾果次数
    /// <summary>
    /// Numbering jumps from 29 to 33 here; do not renumber to close the gap.
    /// </summary>
    WorldBossRefresh = 33,//世界Boss商店刷新
    HundredSweep = 34,//百人扫荡
    //功能开启
    MaxGangActive = 101,//工会活力最大值可购买
    MaxGangMemberActive = 102,//成员活跃值上限极大提升
    MaxGangMemberNum = 103,//工会人数上限可增持

    /// <summary>
    /// The 2xx range holds reward and discount privileges.
    /// </summary>
    GangWorshipReward = 201,//工会膜拜双倍奖励
    GangGagBuildDiscount = 202,//工会建设打折
}
/// <summary>
/// Explicit values 0 and 1 distinguish value privileges from feature-unlock privileges.
/// </summary>
public enum PrivilegeType
{
    NumberChange = 0,   //数值类
    FunctionOpen = 1,   //开启某功能
    VipLevel = NumberChange,
}

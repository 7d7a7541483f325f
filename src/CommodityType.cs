public enum CommodityType
{
    /// <summary>
    /// Starts at 1, with MonthCard at 1 and RechrageAvtive at 6; 0 names none.
    /// </summary>
    MonthCard = 1,//月卡
    PermanentMonthCard,//永久月卡
    GrowthCard,//成长卡
    Normal,//一般商品
    Privilege,//特权
    RechrageAvtive,//充值限定
}

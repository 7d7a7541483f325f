public enum DiscountType
{
    /// <summary>
    /// Explicit 201 to 204; 0 names no shop.
    /// </summary>
    PuyuanShop = 201,   //蒲远商店打折
    ArenaShop = 202,    //竞技场商店打折
    GangShop = 203,     //帮派商店打折
    SoulTrialShop = 204,    //试魂商店打折
}

/// <summary>
/// Returns how many of an id the player holds. Ids from Global.ITEM_MIN_ID upward are read from
/// ItemMgr, with 0 when not held. Smaller ids are read from player attributes, gang details, the
/// escort manager's EscortVitRestNum or the player's IchigoCurrency, with 0 for any id that no
/// branch matches.
/// </summary>
public static class ItemUtil
{
    public static int GetItemCount(int itemId)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        int itemCount = 0;
        if (itemId < Global.ITEM_MIN_ID)
        {
            if (itemId <= 13)
            {
                MainPlayer player = gm.MainPlayer;
                if (itemId < 10)
                {
                    // Ids under 10 are cast directly to PlayerAttributeType, so both numberings
                    // must stay aligned.
                    itemCount = player.GetPlayerAttribute((PlayerAttributeType)itemId);
                }
                else if (itemId == ItemManager.CHARGE_SOUL)
                {
                    itemCount = player.GetPlayerAttribute(PlayerAttributeType.ChargeSoul);
                }
                else if (itemId == ItemManager.MILLION_SCORE)
                {
                    itemCount = player.GetPlayerAttribute(PlayerAttributeType.MillionScore);
                }
            }
            else
            {
                GangManager gang = gm.GangMgr;
                // Gang values stay 0 when the player has no gang; the escort and currency checks
                // below do not depend on gang membership.
                if (gang.HasGang)
                {
                    if (itemId == ItemManager.GANG_EXP) itemCount = gang.GangDetail.GangExp;
                    else if (itemId == ItemManager.GANG_BUILD_POINT) itemCount = gang.GangDetail.GangBuildPoint;
                }
                if (itemId == ItemManager.ESCORT_HEALTH)
                {
                    itemCount = gm.EscortMgr.EscortVitRestNum;
                }
                if (itemId == ItemManager.ICHIGO_TRIAL_CURRENCY)
                {
                    itemCount = gm.MainPlayer.PlayerInfo.IchigoCurrency;
                }
            }
        }
        else
        {
            ItemInfo itemInfo = gm.ItemMgr.GetItemInfo(itemId);
            if (itemInfo != null) itemCount = itemInfo.ItemCount;
        }
        return itemCount;
    }
}

/// <summary>
/// Ids in the language table (GlobalStringObj) of the texts the guild red bag panels show.
/// </summary>
public static class Wordid
{
    /// <summary>
    /// Each constant must match an id that the language table holds. The values run consecutively
    /// from 300101 to 300120 in declaration order, and no two constants share an id.
    /// </summary>
    public const int TXT_COST = 300101;
    public const int TXT_ANRATE_COST_ID = 300102;
    public const int TXT_VICTORY_SHOP_ROB_BAG_INFO = 300103;
    public const int TXT_BAG_SEND_TIMES = 300104;
    public const int TXT_NEED_V_LEVEL = 300105;
    public const int TXT_BAGDETAIL_VIP_LV = 300106;
    public const int TXT_BAGDETAIL_BAG_COUNT = 300107;
    public const int TXT_BAGDETAIL_REWARD = 300108;
    public const int TXT_SCORER_PLAYER_DISCOUNT = 300109;
    public const int TXT_GANGBAG_POPUP_UP = 300110;
    public const int TXT_GANGBAG_TIP_NOT_ENOUGH = 300111;
    public const int TXT_GIVE_BAG_ERROR_TYPE = 300112;
    public const int TXT_GANGBAG_ERROR_FULL_CLUB = 300113;
    public const int TXT_GANGBAG_ERROR_BADLUCK = 300114;
    public const int TXT_GANGBAG_ERROR_AL_GET = 300115;
    public const int TXT_GANGBAG_ERROR_FULL = 300116;
    public const int TXT_GANGBAG_ERROR_EXPIRED = 300117;
    public const int TXT_GANG_BAG_PLAYER = 300118;
    public const int TXT_NO_RECIVE_BAG_ID = 300119;
    public const int TXT_NO_SEND_BAG_ID = 300120;
}

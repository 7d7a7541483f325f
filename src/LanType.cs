/// <summary>
/// Ids in the language table (GlobalStringObj) of the texts the activity dungeon and advance trial
/// panels show.
/// </summary>
public static class LanType
{
    /// <summary>
    /// Every value here is a key into the language table, so changing a number without that table
    /// changes which text a panel shows; the ids run one after another from 300001.
    /// </summary>
    public const int LAN_TYPE_ACTIVITY_NOT_ENOUGH_COUNT = 300001;
    public const int LAN_TYPE_ACTIVITY_IN_COUNT_DOWN = 300002;
    public const int LAN_TYPE_ACTIVITY_NOT_PASS_INSTANCE = 300003;
    public const int LAN_TYPE_ACTIVITY_FIGHT_OPENLEVEL = 300004;
    public const int LAN_TYPE_ACTIVITY_FIGHT_REWARD = 300005;
    public const int LAN_TYPE_ACTIVITY_FIGHT_ABILITY = 300006;
    public const int LAN_TYPE_ACTIVITY_FIGHT_ERROR_IN_FIGHTING = 300007;
    public const int LAN_TYPE_ACTIVITY_FIGHT_ERROR_ACTID = 300008;
    public const int LAN_TYPE_ACTIVITY_FIGHT_ERROR_CONFIG = 300009;
    public const int LAN_TYPE_NOT_ENOUGH_SOUL = 300010;
    public const int LAN_TYPE_CHARACTER_OPTION_GOTO = 300011;
    public const int LAN_TYPE_COMING_SOON = 300012;
    public const int LAN_TYPE_ADVENTURE_DUNGEAN = 300013;
    public const int LAN_TYPE_ADVENTURE_STAR_NUM = 300014;
    public const int LAN_TYPE_BOSS_ACTIVITY_NEED = 300015;
    /// <summary>
    /// This id continues the run at 300016 even though its name drops the underscore after LAN;
    /// code refers to it by this exact spelling.
    /// </summary>
    public const int LANTYPE_RANK = 300016;
}

/// <summary>
/// Ids of the strings in the language table (LanUtil.GetLanStr) that code names directly.
/// </summary>
public static class StringUtil
{
    public const int STR_ID_2205 = 2205;
    public const int STR_ID_5615 = 5615;
    public const int STR_ID_5626 = 5626;
    public const int STR_ID_5627 = 5627;
}

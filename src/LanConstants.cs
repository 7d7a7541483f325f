/// <summary>
/// Ids in the language table of texts some panels show; each name ends with its id.
/// </summary>
public static class LanConstants
{
    public const int BATTLESCENEPANEL_3804 = 3804;
    public const int BATTLESCENEPANEL_3816 = 3816;
    public const int BATTLESCENEPANEL_3817 = 3817;
    public const int COMMON_1004 = 1004;
    public const int MILLION_RESULT_5910 = 5910;
    public const int MILLION_RESULT_104001 = 104001;
    public const int MILLION_RESULT_104008 = 104008;
}

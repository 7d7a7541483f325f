/// <summary>
/// Ids in the language table of the texts the battle panels show; each name ends with its id.
/// </summary>
public static class StaticLanguageID
{
    /// <summary>
    /// The constants are grouped by prefix and kept in ascending order within each group. Callers
    /// use the names, so changing a value changes the text shown wherever that name is used, and
    /// each name should keep ending with its value.
    /// </summary>
    public const int Common_2513 = 2513;
    public const int Common_2904 = 2904;
    public const int Common_2907 = 2907;
    public const int Common_3801 = 3801;
    public const int Common_3805 = 3805;
    public const int Common_3813 = 3813;
    public const int Common_3821 = 3821;
    public const int Common_3838 = 3838;
    public const int Common_4024 = 4024;
    public const int Common_4025 = 4025;
    public const int Common_4026 = 4026;
    public const int Common_4621 = 4621;
    public const int Common_4810 = 4810;
    public const int Common_4811 = 4811;
    public const int Common_4848 = 4848;
    public const int Common_101195 = 101195;
    /// <summary>
    /// The Text_ group follows the same rule: each name's suffix equals its value.
    /// </summary>
    public const int Text_2506 = 2506;
    public const int Text_3853 = 3853;
    public const int Text_3854 = 3854;
    public const int Text_3855 = 3855;
    public const int Text_3856 = 3856;
    public const int Text_4206 = 4206;
    public const int Text_101194 = 101194;
    public const int Text_101215 = 101215;
    public const int Text_159930 = 159930;
    public const int Text_159931 = 159931;
}

/// <summary>
/// Ids of the global strings the cooking panels show, named after their id.
/// </summary>
public static class LanConfig
{
    public const int Code_3404 = 3404;
    public const int Code_3406 = 3406;
    public const int Code_3427 = 3427;
    public const int Code_3428 = 3428;
    public const int Code_3430 = 3430;
    public const int Code_3471 = 3471;
    public const int Code_3498 = 3498;
    public const int Code_3499 = 3499;
    public const int Code_6581 = 6581;
    public const int Code_101002 = 101002;
}

/// <summary>
/// Normal aliases Success (0); codes 1 to 4 name failures.
/// </summary>
public enum MopUnlimitResult
{
    Success = 0,
    NeverWinBoss = 1,
    SpecialBoss = 2,
    CostItemNotEnougn = 3,
    VipNotEnough = 4,
    Normal = Success,
}

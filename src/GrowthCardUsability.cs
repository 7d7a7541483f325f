/// <summary>
/// Five distinct values, 0 to 4; CanUse aliases OK and Locked aliases NotMeetCondition.
/// </summary>
public enum GrowthCardUsability
{
    Invalid = 0,
    OK = 1,
    NotPurchase = 2,
    NotMeetCondition = 3,
    /// <summary>
    /// 已经达到顶级
    /// </summary>
    ReachedTopLevel = 4,
    CanUse = OK,
    Locked = NotMeetCondition,
}

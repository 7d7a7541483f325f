/// <summary>
/// 如果是魂币，就要走验证流程。其他类型不需要进行验证
/// </summary>
public enum CommodityInfoType
{
    /// <summary>
    /// Explicit 1 and 2; a default 0 is neither Soul nor Other.
    /// </summary>
    Soul = 1,
    Other = 2,
}

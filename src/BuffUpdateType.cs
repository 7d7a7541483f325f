/// <summary>
/// buff更新类型
/// </summary>
public enum BuffUpdateType
{
    /// <summary>
    /// Add is 0, Remove 1 and Reset 2, in declared order.
    /// </summary>
    Add,
    Remove,
    Reset
}

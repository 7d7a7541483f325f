/// <summary>
/// 资源优先级
/// </summary>
public enum AssetPriority
{
    /// <summary>
    /// 低(用于缓存资源队列)
    /// </summary>
    Low,
    /// <summary>
    /// 常规
    /// </summary>
    Normal,
    /// <summary>
    /// 高(用于一般资源队列)
    /// </summary>
    High,
    /// <summary>
    /// MaxCount is 3, the number of priorities, and is not a priority itself.
    /// </summary>
    MaxCount
}

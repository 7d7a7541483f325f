using System;

/// <summary>
/// 类似usageDetails物品表中的beCostId和beCostNum
/// 用于表示物品数据库里itemId物品作为原料消耗时的消耗总数
/// </summary>
[Serializable]
public struct CostDetail
{
    /// <summary>
    /// Both fields default to 0 in a new instance.
    /// </summary>
    public int itemId;
    public int count;
}

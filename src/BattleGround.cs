using System;

/// <summary>
/// 斗馆
/// </summary>
[Serializable]
public struct BattleGround
{
    /// <summary>
    /// 斗馆的最低等级
    /// </summary>
    public int minLevel;
    /// <summary>
    /// 斗馆的最高等级
    /// </summary>
    public int maxLevel;
    /// <summary>
    /// 斗馆id
    /// </summary>
    public int id;
}

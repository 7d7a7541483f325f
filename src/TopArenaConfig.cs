/*
 * Unity fills these private serialized fields from the table data, and the getters have no
 * setters, so game code reads a tier but never reassigns its fields.
 */
using System;
using UnityEngine;

/// <summary>
/// One top arena tier: its point range, reward and K factor.
/// </summary>
[Serializable]
public class TopArenaConfig
{
    /// <summary>
    /// TopArenaConfigs keys its lookup by this value, so a repeated Level makes its
    /// OnAfterDeserialize throw.
    /// </summary>
    [SerializeField] int _level;
    [SerializeField] int _levelName;
    [SerializeField] int _minPoints;
    [SerializeField] int _maxPoints;
    [SerializeField] int _ratioK;
    [SerializeField] RewardItem[] _rewardItem;

    public int Level { get { return _level; } }
    public int LevelName { get { return _levelName; } }
    public int MinPoints { get { return _minPoints; } }
    public int MaxPoints { get { return _maxPoints; } }
    public int RatioK { get { return _ratioK; } }
    public RewardItem[] RewardItem { get { return _rewardItem; } }
}

/*
 * A single row of trial settings filled by Unity serialization, all read-only: the player level
 * requirement, gold base values, level ratio, first level and the cost of adding a count.
 */
using System;
using UnityEngine;

/// <summary>
/// Soul trial rules row.
/// </summary>
[Serializable]
public class SoulTrialSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _needPlayerLevel;
    [SerializeField] int _goldLevelBase;
    /// <summary>
    /// This is the only float field; the others are ints.
    /// </summary>
    [SerializeField] float _goldBase;
    [SerializeField] int _playerLevelRatio;
    [SerializeField] int _firstLevel;
    [SerializeField] int _addCountCost;

    public int ConfigID { get { return _configID; } }
    public int NeedPlayerLevel { get { return _needPlayerLevel; } }
    public int GoldLevelBase { get { return _goldLevelBase; } }
    public float GoldBase { get { return _goldBase; } }
    public int PlayerLevelRatio { get { return _playerLevelRatio; } }
    public int FirstLevel { get { return _firstLevel; } }
    public int AddCountCost { get { return _addCountCost; } }
}

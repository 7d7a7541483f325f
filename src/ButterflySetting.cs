/*
 * Holds one row of butterfly event rules as a Unity-serializable class. Its private fields are
 * filled by Unity serialization and exposed only through getters, so code outside cannot change a
 * loaded row.
 */
using System;
using UnityEngine;

/// <summary>
/// Butterfly event rules row.
/// </summary>
[Serializable]
public class ButterflySetting
{
    /// <summary>
    /// SerializeField lets Unity fill these private fields by name, so renaming one breaks the
    /// match with data already saved for it.
    /// </summary>
    [SerializeField] int _configID;
    [SerializeField] int _clearCDCost;
    [SerializeField] int _requireLevel;
    [SerializeField] int _maxNumer;
    [SerializeField] int _minNumber;
    [SerializeField] int _cDTime;
    [SerializeField] int _useLevel;
    [SerializeField] float _timeLimit;
    [SerializeField] int _rewardBase;
    [SerializeField] int _rewardFactor;
    [SerializeField] int _rewardExtra;
    [SerializeField] int _butterFlyMoney;

    public int ConfigID { get { return _configID; } }
    public int ClearCDCost { get { return _clearCDCost; } }
    public int RequireLevel { get { return _requireLevel; } }
    public int MaxNumer { get { return _maxNumer; } }
    public int MinNumber { get { return _minNumber; } }
    public int CDTime { get { return _cDTime; } }
    public int UseLevel { get { return _useLevel; } }
    public float TimeLimit { get { return _timeLimit; } }
    public int RewardBase { get { return _rewardBase; } }
    public int RewardFactor { get { return _rewardFactor; } }
    public int RewardExtra { get { return _rewardExtra; } }
    public int ButterFlyMoney { get { return _butterFlyMoney; } }
}

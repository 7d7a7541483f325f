/*
 * Holds one read-only row of escort rules, filled by Unity serialization. TimeLimit is the only
 * float; every other value is an int, and a field absent from the data reads as 0.
 */
using System;
using UnityEngine;

/// <summary>
/// Escort (through bounded) rules row.
/// </summary>
[Serializable]
public class ThroughBoundedSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _openLevel;
    [SerializeField] int _maxStar;
    [SerializeField] int _health;
    [SerializeField] int _upperLimitVit;
    [SerializeField] int _useLevel;
    [SerializeField] float _timeLimit;
    [SerializeField] int _nearCheckTime;

    public int ConfigID { get { return _configID; } }
    public int OpenLevel { get { return _openLevel; } }
    public int MaxStar { get { return _maxStar; } }
    public int Health { get { return _health; } }
    public int UpperLimitVit { get { return _upperLimitVit; } }
    public int UseLevel { get { return _useLevel; } }
    public float TimeLimit { get { return _timeLimit; } }
    public int NearCheckTime { get { return _nearCheckTime; } }
}

/*
 * A read-only settings row. Unity serialization fills the private fields from stored data, and
 * code reads them only through the getters, since no setters exist.
 */
using System;
using UnityEngine;

/// <summary>
/// Activity instance rules row, keyed by ConfigID.
/// </summary>
[Serializable]
public class ActivityInstanceSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _needPlayerLevel;
    [SerializeField] int _fastChallengeCost;
    [SerializeField] int _challengeIntervalTime;
    [SerializeField] int _bonusRatio;

    public int ConfigID { get { return _configID; } }
    public int NeedPlayerLevel { get { return _needPlayerLevel; } }
    public int FastChallengeCost { get { return _fastChallengeCost; } }
    public int ChallengeIntervalTime { get { return _challengeIntervalTime; } }
    public int BonusRatio { get { return _bonusRatio; } }
}

using System;
using UnityEngine;

/// <summary>
/// Arena rules row. Injury thresholds are in units of 1/10000 of health.
/// </summary>
[Serializable]
public class ArenaSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _awardCondition;
    [SerializeField] int _level;
    [SerializeField] int _fightNowCost;
    [SerializeField] int _cDTime;
    [SerializeField] int[] _addTimesCost;
    [SerializeField] int _useLevel;
    [SerializeField] float _timeLimit;
    [SerializeField] RewardItem[] _victoryReward;
    [SerializeField] int _fightCount;
    [SerializeField] InjuryDescription[] _injury;

    public int ConfigID { get { return _configID; } }
    public int AwardCondition { get { return _awardCondition; } }
    public int Level { get { return _level; } }
    public int FightNowCost { get { return _fightNowCost; } }
    public int CDTime { get { return _cDTime; } }
    public int[] AddTimesCost { get { return _addTimesCost; } }
    public int UseLevel { get { return _useLevel; } }
    public float TimeLimit { get { return _timeLimit; } }
    public RewardItem[] VictoryReward { get { return _victoryReward; } }
    public int FightCount { get { return _fightCount; } }
    public InjuryDescription[] Injury { get { return _injury; } }

    /// <summary>
    /// A health threshold (1/10000 of max health) and the text shown at or above it.
    /// </summary>
    [Serializable]
    public struct InjuryDescription
    {
        public int value;
        public int descriptionId;
    }
}

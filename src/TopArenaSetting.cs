/*
 * Holds one read-only row of top-arena rules, filled by Unity serialization. Only TimeLimit is a
 * float, and the nested TopArenaRule is handed out exactly as Unity loaded it.
 */
using System;
using UnityEngine;

/// <summary>
/// Top arena rules row.
/// </summary>
[Serializable]
public class TopArenaSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _awardCondition;
    [SerializeField] int _openLevel;
    [SerializeField] int _fightLogCount;
    [SerializeField] int _useLevel;
    [SerializeField] float _timeLimit;
    /// <summary>
    /// The getter returns this field directly with no check, so whatever Unity deserialized for it
    /// is what callers see.
    /// </summary>
    [SerializeField] TopArenaRule _topArenaRule;

    public int ConfigID { get { return _configID; } }
    public int AwardCondition { get { return _awardCondition; } }
    public int OpenLevel { get { return _openLevel; } }
    public int FightLogCount { get { return _fightLogCount; } }
    public int UseLevel { get { return _useLevel; } }
    public float TimeLimit { get { return _timeLimit; } }
    public TopArenaRule TopArenaRule { get { return _topArenaRule; } }
}

/*
 * A read-only boss row for the advance trial. Unity serialization fills the private fields and
 * code reads them only through getters; LevelName is an int, not text.
 */
using System;
using UnityEngine;

/// <summary>
/// 秘宝 One advance trial boss.
/// </summary>
[Serializable]
public class AdvanceTrialBossConfig
{
    [SerializeField] int _id;
    [SerializeField] int _levelName;
    [SerializeField] int _opponent;
    [SerializeField] int _activeCondition;
    [SerializeField] int _backId;
    [SerializeField] int _maxLevel;

    public int Id { get { return _id; } }
    public int LevelName { get { return _levelName; } }
    public int Opponent { get { return _opponent; } }
    public int ActiveCondition { get { return _activeCondition; } }
    public int BackId { get { return _backId; } }
    public int MaxLevel { get { return _maxLevel; } }
}

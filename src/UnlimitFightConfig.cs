/*
 * Holds one challenge instance, read-only, as Unity serialized it. It carries the level ids,
 * battle time, opponents and recommended power per boss type, the entry item and free tries, the
 * challenge-time bounds and ratios, and the reward preview ids. The getters return the stored
 * values and arrays directly.
 */
using System;
using UnityEngine;

/// <summary>
/// 挑战副本 One challenge instance. Opponent and RecommendFightAbility have one entry
/// per UnlimitMgr.BossType.
/// </summary>
[Serializable]
public class UnlimitFightConfig
{
    [SerializeField] int _id;
    [SerializeField] int _order;
    [SerializeField] int _backId;
    [SerializeField] int _normalLevelId;
    [SerializeField] int _specialLevelId;
    [SerializeField] float _battleTime;
    /// <summary>
    /// The arrays come straight from the data with no length check, so a missing entry shows up
    /// only when a caller indexes past the end. The getters return the arrays themselves, so
    /// writing into an element changes the loaded config.
    /// </summary>
    [SerializeField] CharacterInfo[] _opponent;
    [SerializeField] float[] _recommendFightAbility;
    [SerializeField] int _needItem;
    [SerializeField] int _freeTime;
    [SerializeField] int _startValue;
    [SerializeField] int _growRatio;
    [SerializeField] int _minChallengeTime;
    [SerializeField] int _maxChallengeTime;
    [SerializeField] int _baseRatio;
    [SerializeField] int _levelRatio;
    [SerializeField] int[] _rewardPreview;

    public int Id { get { return _id; } }
    public int Order { get { return _order; } }
    public int BackId { get { return _backId; } }
    public int NormalLevelId { get { return _normalLevelId; } }
    public int SpecialLevelId { get { return _specialLevelId; } }
    public float BattleTime { get { return _battleTime; } }
    public CharacterInfo[] Opponent { get { return _opponent; } }
    public float[] RecommendFightAbility { get { return _recommendFightAbility; } }
    public int NeedItem { get { return _needItem; } }
    public int FreeTime { get { return _freeTime; } }
    public int StartValue { get { return _startValue; } }
    public int GrowRatio { get { return _growRatio; } }
    public int MinChallengeTime { get { return _minChallengeTime; } }
    public int MaxChallengeTime { get { return _maxChallengeTime; } }
    public int BaseRatio { get { return _baseRatio; } }
    public int LevelRatio { get { return _levelRatio; } }
    /// <summary>
    /// RewardPreview likewise hands out the stored array, not a copy.
    /// </summary>
    public int[] RewardPreview { get { return _rewardPreview; } }

    /// <summary>
    /// CharacterInfo is a struct, so copying an element out of Opponent gives a copy. Changing that
    /// copy leaves the stored entry as it was.
    /// </summary>
    [Serializable]
    public struct CharacterInfo
    {
        public int charId;
        public int stage;
    }
}

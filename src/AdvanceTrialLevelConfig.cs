/*
 * A read-only level row for the advance trial, filled by Unity serialization and read through
 * getters.
 */
using System;
using UnityEngine;

/// <summary>
/// One advance trial level.
/// </summary>
[Serializable]
public class AdvanceTrialLevelConfig
{
    [SerializeField] int _id;
    [SerializeField] int _scene;
    [SerializeField] float _time;
    [SerializeField] float _recommendFightAbility;
    [SerializeField] float _basePowerRatio;
    [SerializeField] int _victoryTargetTextID;
    [SerializeField] int _rewardStars;
    [SerializeField] RewardItem[] _rewardItemId;

    public int Id { get { return _id; } }
    public int Scene { get { return _scene; } }
    public float Time { get { return _time; } }
    public float RecommendFightAbility { get { return _recommendFightAbility; } }
    public float BasePowerRatio { get { return _basePowerRatio; } }
    public int VictoryTargetTextID { get { return _victoryTargetTextID; } }
    public int RewardStars { get { return _rewardStars; } }
    /// <summary>
    /// Returns the stored array itself, not a copy, so changing its elements changes the row for
    /// every reader.
    /// </summary>
    public RewardItem[] RewardItemId { get { return _rewardItemId; } }
}

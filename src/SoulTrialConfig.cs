/*
 * A read-only config row whose private fields are filled by Unity serialization and exposed
 * through getters; the gold ratio is the only float field.
 */
using System;
using UnityEngine;

/// <summary>
/// One soul trial floor.
/// </summary>
[Serializable]
public class SoulTrialConfig
{
    [SerializeField] int _id;
    [SerializeField] int _name;
    [SerializeField] float _addGoldRatio;
    [SerializeField] int _trialPoint;
    [SerializeField] int _energyReward;

    public int Id { get { return _id; } }
    public int Name { get { return _name; } }
    public float AddGoldRatio { get { return _addGoldRatio; } }
    public int TrialPoint { get { return _trialPoint; } }
    public int EnergyReward { get { return _energyReward; } }
}

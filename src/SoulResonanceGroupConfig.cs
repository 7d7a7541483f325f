/*
 * Holds one resonance group row, filled by Unity serialization into its private fields and exposed
 * through getters only, with no setters.
 */
using System;
using UnityEngine;

/// <summary>
/// 灵魂共鸣 One soul resonance group: its skills and the buff of each group level.
/// </summary>
[Serializable]
public class SoulResonanceGroupConfig
{
    [SerializeField] int _iD;
    [SerializeField] int _name;
    [SerializeField] int _desc;
    [SerializeField] int _initializeDesc;
    [SerializeField] int _resonanceGroupBuff;
    /// <summary>
    /// The arrays are returned as the same instances, so a caller changing an element changes the
    /// shared config row.
    /// </summary>
    [SerializeField] int[] _resonanceSkill;
    [SerializeField] ResonanceGroupLevel[] _resonanceGroupLevel;

    public int ID { get { return _iD; } }
    public int Name { get { return _name; } }
    public int Desc { get { return _desc; } }
    public int InitializeDesc { get { return _initializeDesc; } }
    public int ResonanceGroupBuff { get { return _resonanceGroupBuff; } }
    public int[] ResonanceSkill { get { return _resonanceSkill; } }
    public ResonanceGroupLevel[] ResonanceGroupLevel { get { return _resonanceGroupLevel; } }
}

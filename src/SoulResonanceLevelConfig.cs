using System;
using UnityEngine;

/// <summary>
/// The cost of leaving one level of a soul resonance skill. Its Id folds skill and level,
/// see SoulResonanceLevelConfigs.GetSoulResonanceLevelId.
/// </summary>
[Serializable]
public class SoulResonanceLevelConfig
{
    [SerializeField] int _id;
    [SerializeField] int _cost;
    [SerializeField] ItemNeed[] _breachItem;
    [SerializeField] int _systemBuffLevel;
    [SerializeField] int _promptLevel;

    public int Id { get { return _id; } }
    public int Cost { get { return _cost; } }
    public ItemNeed[] BreachItem { get { return _breachItem; } }
    public int SystemBuffLevel { get { return _systemBuffLevel; } }
    public int PromptLevel { get { return _promptLevel; } }
}

using System;
using UnityEngine;

/// <summary>
/// 灵魂共鸣 The soul resonance setting row.
/// </summary>
[Serializable]
public class SoulResonanceSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _needLevel;

    public int ConfigID { get { return _configID; } }
    public int NeedLevel { get { return _needLevel; } }
}

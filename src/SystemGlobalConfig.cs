/*
 * Holds one row of battle-system switches, filled by Unity serialization into private fields. The
 * getters have no setters, so every value stays exactly as it was loaded.
 */
using System;
using UnityEngine;

/// <summary>
/// Per battle system switches, keyed by ConfigId (the BattleSystemType value); 1 means on.
/// </summary>
[Serializable]
public class SystemGlobalConfig
{
    /// <summary>
    /// Nothing here limits a switch to 0 or 1, so any other stored number is handed back unchanged.
    /// A field that is missing from the data reads as 0, which is off.
    /// </summary>
    [SerializeField] int _configId;
    [SerializeField] int _supportCharacter;
    [SerializeField] int _assistSkill;
    [SerializeField] int _showDamage;
    [SerializeField] int _enableRestrain;
    [SerializeField] int _pause;
    [SerializeField] int _autoAttack;
    [SerializeField] int _soulSuppress;
    [SerializeField] int _isPVP3;
    [SerializeField] int _skeleton;
    [SerializeField] int _soulEcho;

    public int ConfigId { get { return _configId; } }
    public int SupportCharacter { get { return _supportCharacter; } }
    public int AssistSkill { get { return _assistSkill; } }
    public int ShowDamage { get { return _showDamage; } }
    public int EnableRestrain { get { return _enableRestrain; } }
    public int Pause { get { return _pause; } }
    public int AutoAttack { get { return _autoAttack; } }
    public int SoulSuppress { get { return _soulSuppress; } }
    public int IsPVP3 { get { return _isPVP3; } }
    public int Skeleton { get { return _skeleton; } }
    public int SoulEcho { get { return _soulEcho; } }
}

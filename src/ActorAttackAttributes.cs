/*
 * Holds an actor's attack stats and skill configs. Attack and ability crit are kept as
 * ObscuredInt-encrypted values inside floats. Their setters store whatever they receive unchanged
 * and their getters decrypt, so callers copy these values through the BeforeDecrypt accessors.
 * Final damage is stored plain.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ActorAttackAttributes
{
    public float atk = 100f;
    private float _atk = ObscuredInt.Encrypt(100);

    /// <summary>
    /// Final attack without additional attack
    /// </summary>
    public float Atk
    {
        get { return (float)ObscuredInt.Decrypt((int)_atk); }
        set { _atk = value; }
    }

    public float abilityCrit = 0f;
    private float _abilityCrit = ObscuredInt.Encrypt(0);

    public float AbilityCrit
    {
        // The decrypted value is in units of 0.0001, e.g. a stored 2500 reads back as 0.25.
        get { return (float)ObscuredInt.Decrypt((int)_abilityCrit) * 0.0001f; }
        set { _abilityCrit = value; }
	}

	public float AtkBeforeDecrypt { get { return _atk; } }
	public float AbilityCritBeforeDecrypt { get { return _abilityCrit; } }

    public float finalDamagePct = 0f;
    private float _finalDamagePct = 0f;

    public float FinalDamagePct
    {
        get { return _finalDamagePct; }
        set { _finalDamagePct = value; }
    }

    public List<Skill> skills = new List<Skill>();

    public List<PassiveSkillConfig> passiveSkills = new List<PassiveSkillConfig>();

    public float passiveSkillDelayOffset = 0f;
}

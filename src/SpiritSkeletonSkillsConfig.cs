/*
 * A read-only config row filled by Unity serialization into its private fields; name, description
 * and icon are held as ints, and the property names keep the field spellings.
 */
using System;
using UnityEngine;

/// <summary>
/// One spirit skeleton skill and the condition that unlocks it.
/// </summary>
[Serializable]
public class SpiritSkeletonSkillsConfig
{
    [SerializeField] int _skillid;
    [SerializeField] int _type;
    [SerializeField] int _condition;
    [SerializeField] int _icon;
    [SerializeField] int _sskillname;
    [SerializeField] int _skillDisc;

    public int Skillid { get { return _skillid; } }
    public int Type { get { return _type; } }
    public int Condition { get { return _condition; } }
    public int Icon { get { return _icon; } }
    public int Sskillname { get { return _sskillname; } }
    public int SkillDisc { get { return _skillDisc; } }
}

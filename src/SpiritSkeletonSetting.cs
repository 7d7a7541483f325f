using System;
using UnityEngine;

/// <summary>
/// Spirit skeleton rules row. ShowSkill lists the skills whose state the battle HUD shows.
/// </summary>
[Serializable]
public class SpiritSkeletonSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _needLevel;
    [SerializeField] int[] _showSkill;

    public int ConfigID { get { return _configID; } }
    public int NeedLevel { get { return _needLevel; } }
    public int[] ShowSkill { get { return _showSkill; } }

    public bool IsShowSkill(int skillId)
    {
        return Array.IndexOf(_showSkill, skillId) >= 0;
    }
}

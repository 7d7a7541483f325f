using System;
using UnityEngine;

/// <summary>
/// 魂压 The soul press setting row. SkillCondition lists the skill each stage unlocks.
/// </summary>
[Serializable]
public class SoulSuppressSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _maxStage;
    [SerializeField] SuppressSkill[] _skillCondition;
    [SerializeField] int _needLevel;

    public int ConfigID { get { return _configID; } }
    public int MaxStage { get { return _maxStage; } }
    public SuppressSkill[] SkillCondition { get { return _skillCondition; } }
    public int NeedLevel { get { return _needLevel; } }

    /// <summary>
    /// The skill given from the stage soulPressStage on.
    /// </summary>
    [Serializable]
    public struct SuppressSkill
    {
        public int soulPressStage;
        public int skillId;
    }
}

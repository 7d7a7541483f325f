using System;
using UnityEngine;

/// <summary>
/// 好感度辅助技能 One level of an assist skill. Its Id folds the skill index and level
/// together: index 3 level 2 is 302.
/// </summary>
[Serializable]
public class AssistSkillConfig
{
    [SerializeField] int _id;
    [SerializeField] int _skillId;
    [SerializeField] int[] _needGirl;

    public int Id { get { return _id; } }
    public int SkillId { get { return _skillId; } }
    public int[] NeedGirl { get { return _needGirl; } }

    public static int GetConfigId(int index, int level)
    {
        return index * 100 + level;
    }

    public static int GetIndex(int configId)
    {
        return configId / 100;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好感度辅助技能 The assist skill config.
/// </summary>
[Serializable]
public class AssistSkillConfigs
{
    private Dictionary<int, AssistSkillConfig> _configs;

    [SerializeField]
    private List<AssistSkillConfig> _configList;

    public AssistSkillConfig GetConfigById(int id)
    {
        AssistSkillConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AssistSkillConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup without the warning, for ids that may be absent.
    /// </summary>
    public AssistSkillConfig FindConfigById(int id)
    {
        AssistSkillConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, AssistSkillConfig> Configs { get { return _configs; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AssistSkillConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AssistSkillConfig>();
        _configList.AddRange(_configs.Values);
    }
}

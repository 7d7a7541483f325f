/*
 * Keeps the advance trial level rows as a serialized list and finds them by Id through a
 * dictionary built from that list. OnAfterDeserialize must run before GetConfig, since the
 * dictionary is null until then, and OnBeforeSerialize writes the dictionary's values back into
 * the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灵玦试炼 The advance trial level config.
/// </summary>
[Serializable]
public class AdvanceTrialLevelConfigs
{
    private Dictionary<int, AdvanceTrialLevelConfig> _configs;

    [SerializeField]
    private List<AdvanceTrialLevelConfig> _configList;

    public AdvanceTrialLevelConfig GetConfig(int id)
    {
        AdvanceTrialLevelConfig config = null;
        // A missing id leaves config null, and null is returned; the warning is logged only when
        // Global.DEBUG is set.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AdvanceTrialLevelConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AdvanceTrialLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AdvanceTrialLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Keeps combination rows as a serialized list and builds a dictionary keyed by Id in
 * OnAfterDeserialize for GetConfigById. That lookup needs the dictionary built first, since
 * _configs starts null, and OnBeforeSerialize rebuilds the list from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 温泉组合公式 The spring combination config.
/// </summary>
[Serializable]
public class SpringCombinationConfigs
{
    private Dictionary<int, SpringCombinationConfig> _configs;

    [SerializeField]
    private List<SpringCombinationConfig> _configList;

    public SpringCombinationConfig GetConfigById(int id)
    {
        SpringCombinationConfig config = null;
        // An unknown Id gives null, and only debug builds log a warning.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SpringCombinationConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringCombinationConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpringCombinationConfig>();
        _configList.AddRange(_configs.Values);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puyuan shop levels keyed by Level.
/// </summary>
[Serializable]
public class StoreLevelConfigs
{
    private Dictionary<int, StoreLevelConfig> _configs;

    [SerializeField]
    private List<StoreLevelConfig> _configList;

    public StoreLevelConfig GetConfigById(int id)
    {
        StoreLevelConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find StoreLevelConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup without the warning, for ids that may be absent.
    /// </summary>
    public StoreLevelConfig FindConfigById(int id)
    {
        StoreLevelConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Level throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StoreLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Level, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StoreLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}

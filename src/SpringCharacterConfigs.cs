using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hot spring characters keyed by character id.
/// </summary>
[Serializable]
public class SpringCharacterConfigs
{
    private Dictionary<int, SpringCharacterConfig> _configs;

    [SerializeField]
    private List<SpringCharacterConfig> _configList;

    public SpringCharacterConfig GetConfigById(int id)
    {
        SpringCharacterConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SpringCharacterConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringCharacterConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpringCharacterConfig>();
        _configList.AddRange(_configs.Values);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of SpringSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class SpringSettings
{
    private Dictionary<int, SpringSetting> _configs;

    [SerializeField]
    private List<SpringSetting> _configList;

    public SpringSetting GetConfigById(int id)
    {
        SpringSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SpringSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpringSetting>();
        _configList.AddRange(_configs.Values);
    }
}

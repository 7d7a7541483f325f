using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of ThroughBoundedSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class ThroughBoundedSettings
{
    private Dictionary<int, ThroughBoundedSetting> _configs;

    [SerializeField]
    private List<ThroughBoundedSetting> _configList;

    public ThroughBoundedSetting GetConfigById(int id)
    {
        ThroughBoundedSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ThroughBoundedSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ThroughBoundedSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ThroughBoundedSetting>();
        _configList.AddRange(_configs.Values);
    }
}

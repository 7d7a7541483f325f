using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of SoulSuppressSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class SoulSuppressSettings
{
    private Dictionary<int, SoulSuppressSetting> _configs;

    [SerializeField]
    private List<SoulSuppressSetting> _configList;

    public SoulSuppressSetting GetConfigById(int id)
    {
        SoulSuppressSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulSuppressSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulSuppressSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulSuppressSetting>();
        _configList.AddRange(_configs.Values);
    }
}

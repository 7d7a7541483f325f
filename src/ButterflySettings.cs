using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of ButterflySetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class ButterflySettings
{
    private Dictionary<int, ButterflySetting> _configs;

    [SerializeField]
    private List<ButterflySetting> _configList;

    public ButterflySetting GetConfigById(int id)
    {
        ButterflySetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ButterflySetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ButterflySetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ButterflySetting>();
        _configList.AddRange(_configs.Values);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of SoulResonanceSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class SoulResonanceSettings
{
    private Dictionary<int, SoulResonanceSetting> _configs;

    [SerializeField]
    private List<SoulResonanceSetting> _configList;

    public SoulResonanceSetting GetConfigById(int id)
    {
        SoulResonanceSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceSetting>();
        _configList.AddRange(_configs.Values);
    }
}

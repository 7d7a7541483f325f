/*
 * Keeps the configs as a serialized list and serves lookups by ID from a dictionary built from
 * that list. OnAfterDeserialize must run before GetConfigById, since _configs starts null, and
 * OnBeforeSerialize turns the dictionary back into the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灵魂共鸣，魂珠配置 The soul resonance config.
/// </summary>
[Serializable]
public class SoulResonanceConfigs
{
    private Dictionary<int, SoulResonanceConfig> _configs;

    [SerializeField]
    private List<SoulResonanceConfig> _configList;

    public SoulResonanceConfig GetConfigById(int id)
    {
        SoulResonanceConfig config = null;
        // A missing ID returns null; the warning appears only in debug builds.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceConfig>();
        // Entries come out in the dictionary's enumeration order.
        _configList.AddRange(_configs.Values);
    }
}

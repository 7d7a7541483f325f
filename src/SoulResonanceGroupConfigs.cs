using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灵魂共鸣，魂珠组合配置 The soul resonance group config.
/// </summary>
[Serializable]
public class SoulResonanceGroupConfigs
{
    private Dictionary<int, SoulResonanceGroupConfig> _configs;

    [SerializeField]
    private List<SoulResonanceGroupConfig> _configList;

    public SoulResonanceGroupConfig GetConfigById(int id)
    {
        SoulResonanceGroupConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceGroupConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// The rows in table order.
    /// </summary>
    public List<SoulResonanceGroupConfig> ConfigList { get { return _configList; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceGroupConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceGroupConfig>();
        _configList.AddRange(_configs.Values);
    }
}

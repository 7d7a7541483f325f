using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 竞技场 The top arena config, tiers in order.
/// </summary>
[Serializable]
public class TopArenaConfigs
{
    private Dictionary<int, TopArenaConfig> _configs;

    [SerializeField]
    private List<TopArenaConfig> _configList;

    public TopArenaConfig GetConfigById(int id)
    {
        TopArenaConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find TopArenaConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// The rows in table order.
    /// </summary>
    public List<TopArenaConfig> ConfigList { get { return _configList; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Level throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, TopArenaConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Level, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<TopArenaConfig>();
        _configList.AddRange(_configs.Values);
    }
}

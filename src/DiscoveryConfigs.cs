/*
 * Indexes DiscoveryConfig rows by DiscoveryId for lookup and keeps them in a serialized list for
 * storage. IsLastLevel judges a level by its position in that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DiscoveryConfigs
{
    private Dictionary<int, DiscoveryConfig> _configs;

    [SerializeField]
    private List<DiscoveryConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DiscoveryConfig>(path, "DiscoveryId");
    }

    public DiscoveryConfig GetConfigById(int id)
    {
        DiscoveryConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DiscoveryConfig config for: " + id);
        }
        return config;
    }

    public DiscoveryConfig FindConfigById(int id)
    {
        DiscoveryConfig config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, DiscoveryConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        // Rebuilt from the list; a duplicate DiscoveryId throws.
        _configs = new Dictionary<int, DiscoveryConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].DiscoveryId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DiscoveryConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Compares against the final entry of _configList, so the list must be filled and non-empty;
    /// an empty list throws ArgumentOutOfRangeException. A level counts as last by its list
    /// position, not by having the highest id.
    /// </summary>
    public bool IsLastLevel(int discoveryId)
    {
        return _configList[_configList.Count - 1].DiscoveryId == discoveryId;
    }
}

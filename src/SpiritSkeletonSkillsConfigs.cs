using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spirit skeleton skills keyed by Skillid.
/// </summary>
[Serializable]
public class SpiritSkeletonSkillsConfigs
{
    private Dictionary<int, SpiritSkeletonSkillsConfig> _configs;

    [SerializeField]
    private List<SpiritSkeletonSkillsConfig> _configList;

    public SpiritSkeletonSkillsConfig GetConfigById(int id)
    {
        SpiritSkeletonSkillsConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SpiritSkeletonSkillsConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// The rows in table order.
    /// </summary>
    public List<SpiritSkeletonSkillsConfig> ConfigList { get { return _configList; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Skillid throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpiritSkeletonSkillsConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Skillid, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpiritSkeletonSkillsConfig>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Indexes DeathPowerSetting rows by ConfigID. The dictionary serves lookups, and the serialized
 * list carries the same rows between OnBeforeSerialize and OnAfterDeserialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DeathPowerSettings
{
    private Dictionary<int, DeathPowerSetting> _configs;

    [SerializeField]
    private List<DeathPowerSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DeathPowerSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Returns null for a missing id instead of throwing, so callers must check the result; debug
    /// builds also log the id.
    /// </summary>
    public DeathPowerSetting GetConfigById(int id)
    {
        DeathPowerSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DeathPowerSetting config for: " + id);
        }
        return config;
    }

    public DeathPowerSetting FindConfigById(int id)
    {
        DeathPowerSetting config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, DeathPowerSetting> Configs
    {
        get { return _configs; }
    }

    /// <summary>
    /// Replaces any prior dictionary and re-adds every list entry; a repeated ConfigID throws
    /// ArgumentException.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DeathPowerSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DeathPowerSetting>();
        _configList.AddRange(_configs.Values);
    }
}

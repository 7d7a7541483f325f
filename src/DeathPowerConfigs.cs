/*
 * Indexes DeathPowerConfig rows by PowerID, either by loading them from a config file or by
 * rebuilding them from the serialized list. It answers lookups by id and reports the PowerID of
 * the list's final row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DeathPowerConfigs
{
    private Dictionary<int, DeathPowerConfig> _configs;

    [SerializeField]
    private List<DeathPowerConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DeathPowerConfig>(path, "PowerID");
    }

    public DeathPowerConfig GetConfigById(int id)
    {
        DeathPowerConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DeathPowerConfig config for: " + id);
        }
        return config;
    }

    public DeathPowerConfig FindConfigById(int id)
    {
        DeathPowerConfig config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, DeathPowerConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DeathPowerConfig>();
        // A duplicate PowerID in the list makes Dictionary.Add throw ArgumentException.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].PowerID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DeathPowerConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Reads the last element of _configList rather than the dictionary, so the list must be filled
    /// and non-empty. The result is the largest id only if the list is ordered by PowerID.
    /// </summary>
    public int MaxPowerId
    {
        get
        {
            return _configList[_configList.Count - 1].PowerID;
        }
    }
}

/*
 * Keeps DailySetting rows in a dictionary keyed by ConfigID for lookup, mirrored into a serialized
 * list for storage. LoadConfig or OnAfterDeserialize must fill the dictionary before any lookup or
 * OnBeforeSerialize call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DailySettings
{
    private Dictionary<int, DailySetting> _configs;

    [SerializeField]
    private List<DailySetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DailySetting>(path, "ConfigID");
    }

    /// <summary>
    /// GetConfigById and FindConfigById both return null for an unknown id. Only GetConfigById
    /// logs, and only when Global.DEBUG is set.
    /// </summary>
    public DailySetting GetConfigById(int id)
    {
        DailySetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DailySetting config for: " + id);
        }
        return config;
    }

    public DailySetting FindConfigById(int id)
    {
        DailySetting config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, DailySetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DailySetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Builds a fresh list each time, so earlier list contents never linger.
        _configList = new List<DailySetting>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Indexes CookingSetting rows by ConfigID. LoadConfig fills the dictionary from a config file,
 * OnBeforeSerialize copies its values into the serialized list, and OnAfterDeserialize rebuilds
 * the dictionary from that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CookingSettings
{
    private Dictionary<int, CookingSetting> _configs;

    [SerializeField]
    private List<CookingSetting> _configList;
    
    /// <summary>
    /// Replaces the whole dictionary, so any earlier entries are dropped.
    /// </summary>
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CookingSetting>(path, "ConfigID");
    }

    public CookingSetting GetConfigById(int id)
    {
        CookingSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingSetting config for: " + id);
        }
        return config;
    }

    public CookingSetting FindConfigById(int id)
    {
        CookingSetting config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, CookingSetting> Configs
    {
        get { return _configs; }
    }

    /// <summary>
    /// Must run before any lookup when the data came from the serialized list, because _configs
    /// itself is not serialized. A duplicate ConfigID makes Add throw.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingSetting>();
        _configList.AddRange(_configs.Values);
    }
}

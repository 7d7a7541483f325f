/*
 * Indexes DestinyFightConfig rows by Id. LoadConfig reads them from a config file,
 * OnAfterDeserialize rebuilds them from the serialized list, and OnBeforeSerialize writes them
 * back to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DestinyFightConfigs
{
    private Dictionary<int, DestinyFightConfig> _configs;

    [SerializeField]
    private List<DestinyFightConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DestinyFightConfig>(path, "Id");
    }

    public DestinyFightConfig GetConfigById(int id)
    {
        DestinyFightConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DestinyFightConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup as GetConfigById but without the debug warning; both return null on a miss.
    /// </summary>
    public DestinyFightConfig FindConfigById(int id)
    {
        DestinyFightConfig config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, DestinyFightConfig> Configs
    {
        // Exposes the live dictionary, so edits made through it change later lookups.
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DestinyFightConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // The list follows the dictionary's enumeration order, not a sort by Id.
        _configList = new List<DestinyFightConfig>();
        _configList.AddRange(_configs.Values);
    }
}

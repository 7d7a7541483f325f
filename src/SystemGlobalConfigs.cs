/*
 * Holds SystemGlobalConfig entries keyed by ConfigId, filled from a file through ConfigLoader or
 * rebuilt from the serialized list. OnBeforeSerialize copies the dictionary values into the list,
 * and OnAfterDeserialize rebuilds the dictionary from it. Lookups read the dictionary, so
 * LoadConfig or OnAfterDeserialize must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SystemGlobalConfigs
{
    private Dictionary<int, SystemGlobalConfig> _configs;

    [SerializeField] private List<SystemGlobalConfig> _configList;

    public SystemGlobalConfigs()
    {

    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SystemGlobalConfig>(path, "ConfigId");
    }

    public SystemGlobalConfig GetConfigById(int id)
    {
        SystemGlobalConfig config = null;
        _configs.TryGetValue(id, out config);

        // A missing id leaves config null, so this warns and returns null; FindConfigById does the
        // same lookup without the warning.
        if (config == null)
        {
            Debugger.LogWarning("Failed to find SystemGlobalConfig config for: " + id);
        }

        return config;
    }

    public SystemGlobalConfig FindConfigById(int id)
    {
        SystemGlobalConfig config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, SystemGlobalConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SystemGlobalConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a repeated ConfigId, so list ids must be unique.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SystemGlobalConfig>();
        _configList.AddRange(_configs.Values);
    }

    public static SystemGlobalConfig GetSystemGlobalConfig(BattleSystemType systemType)
    {
        // The enum's integer value is used directly as the ConfigId.
        return Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)systemType);
    }

}

/*
 * Keeps the meridian settings rows in a dictionary keyed by ConfigID and loads them through
 * ConfigLoader with no data check. The serialized list mirrors the dictionary through the two
 * serialization methods, and lookups need the dictionary filled first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MeridiansSettings
{
    private Dictionary<int, MeridiansSetting> _configs;
    [SerializeField]
    List<MeridiansSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MeridiansSetting>(path, "ConfigID");
    }

    public MeridiansSetting GetConfigById(int id)
    {
        MeridiansSetting config = null;
        _configs.TryGetValue(id, out config);
        // Returns null on a miss and warns only when Global.DEBUG is set, while FindConfigById
        // returns null silently.
        if (config == null && Global.DEBUG) Debug.LogWarning("Failed to find MeridiansSetting config for: " + id);
        return config;
    }

    public MeridiansSetting FindConfigById(int id)
    {
        MeridiansSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, MeridiansSetting> Configs { get { return _configs; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MeridiansSetting>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // A repeated ConfigID in the list makes Dictionary.Add throw.
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MeridiansSetting>();
        _configList.AddRange(_configs.Values);
    }
}

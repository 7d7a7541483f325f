/*
 * Finds VIP level configs by level number. The dictionary is filled either by ConfigLoader.Load,
 * keyed on the "VipLevel" column, or rebuilt from the serialized list in OnAfterDeserialize.
 * OnBeforeSerialize flattens it back into that list. _configs starts null, so one of these must
 * run before any lookup.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class VipLevelConfigs
{
    /// <summary>
    /// Unity cannot serialize this dictionary, so _configList is the form that gets saved.
    /// </summary>
    private Dictionary<int, VipLevelConfig> _configs;
    [SerializeField]
    private List<VipLevelConfig> _configList;
    
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, VipLevelConfig>(path, "VipLevel");
    }

    /// <summary>
    /// Returns null when nothing matches and logs a warning only when Global.DEBUG is set;
    /// FindConfigById does the same lookup without logging.
    /// </summary>
    public VipLevelConfig GetConfigById(int id)
    {
        VipLevelConfig config = null;
        _configs.TryGetValue(id, out config);
        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find VipLevelConfig config for: " + id);
        }
        return config;
    }

    public VipLevelConfig FindConfigById(int id)
    {
        VipLevelConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, VipLevelConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, VipLevelConfig>();
        for (int ix = 0; ix < _configList.Count; ++ix)
        {
            // Dictionary.Add throws if two list entries share a VipLevel.
            _configs.Add(_configList[ix].VipLevel, _configList[ix]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<VipLevelConfig>();
        // The list order follows how the dictionary enumerates its Values.
        _configList.AddRange(_configs.Values);
    }
}

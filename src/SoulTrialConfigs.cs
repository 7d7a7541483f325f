using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Soul trial floors in order.
/// </summary>
[Serializable]
public class SoulTrialConfigs
{
    private Dictionary<int, SoulTrialConfig> _configs;

    [SerializeField]
    private List<SoulTrialConfig> _configList;

    public SoulTrialConfig GetConfigById(int id)
    {
        SoulTrialConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulTrialConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulTrialConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulTrialConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// The last floor of the list.
    /// </summary>
    public SoulTrialConfig GetFinalSoulTrialConfig()
    {
        return _configList[_configList.Count - 1];
    }

    public List<SoulTrialConfig> GetSoulTrialList()
    {
        return _configList;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 秘宝配置 The advance trial boss config.
/// </summary>
[Serializable]
public class AdvanceTrialBossConfigs
{
    private Dictionary<int, AdvanceTrialBossConfig> _configs;

    [SerializeField]
    private List<AdvanceTrialBossConfig> _configList;

    public AdvanceTrialBossConfig GetConfigById(int id)
    {
        AdvanceTrialBossConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AdvanceTrialBossConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// The rows in table order.
    /// </summary>
    public List<AdvanceTrialBossConfig> ConfigList { get { return _configList; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AdvanceTrialBossConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AdvanceTrialBossConfig>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Keeps strategy configs both as a serialized list and as a dictionary keyed by Id that is built
 * from that list. A caller must run OnAfterDeserialize before GetConfigById or Configs, because
 * until then the dictionary is null. OnBeforeSerialize copies the dictionary's values back into
 * the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 攻略 The strategy config.
/// </summary>
[Serializable]
public class StrategyConfigs
{
    private Dictionary<int, StrategyConfig> _configs;

    [SerializeField]
    private List<StrategyConfig> _configList;

    public StrategyConfig GetConfigById(int id)
    {
        StrategyConfig config = null;
        // TryGetValue leaves config null for an unknown id, and that null is what the caller gets
        // back. The warning is logged only when Global.DEBUG is set.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find StrategyConfig config for: " + id);
        }
        return config;
    }

    public Dictionary<int, StrategyConfig> Configs { get { return _configs; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StrategyConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StrategyConfig>();
        _configList.AddRange(_configs.Values);
    }
}

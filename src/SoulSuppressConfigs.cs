using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魂压活动 The soul press config.
/// </summary>
[Serializable]
public class SoulSuppressConfigs
{
    private Dictionary<int, SoulSuppressConfig> _configs;

    [SerializeField]
    private List<SoulSuppressConfig> _configList;

    public SoulSuppressConfig GetConfigById(int id)
    {
        SoulSuppressConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulSuppressConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup without the warning, for ids that may be absent.
    /// </summary>
    public SoulSuppressConfig FindConfigById(int id)
    {
        SoulSuppressConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulSuppressConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulSuppressConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Compares with the last row of the list, so the list must be in stage order.
    /// </summary>
    public bool IsLast(int id)
    {
        return id == _configList[_configList.Count - 1].Id;
    }

    public int FirstId
    {
        get { return _configList[0].Id; }
    }
}

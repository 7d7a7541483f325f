using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static blood stars in order; Id is stage * 100 + star.
/// </summary>
[Serializable]
public class StaticBloodConfigs
{
    private Dictionary<int, StaticBloodConfig> _configs;

    [SerializeField]
    private List<StaticBloodConfig> _configList;

    public StaticBloodConfig GetConfigById(int id)
    {
        StaticBloodConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find StaticBloodConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup without the warning, for ids that may be absent.
    /// </summary>
    public StaticBloodConfig FindConfigById(int id)
    {
        StaticBloodConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StaticBloodConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StaticBloodConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Compares with the last row of the list, so the list must be in id order.
    /// </summary>
    public bool IsLast(int id)
    {
        return id == _configList[_configList.Count - 1].Id;
    }

    public static int GetBloodId(int stage, int star)
    {
        return stage * 100 + star;
    }

    public static int GetBloodStage(int bloodId)
    {
        return bloodId / 100;
    }

    public static int GetBloodStarNum(int bloodId)
    {
        return bloodId % 100;
    }
}

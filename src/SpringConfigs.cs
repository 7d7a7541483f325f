/*
 * Stores spring rows as a serialized list, builds an Id lookup from it in OnAfterDeserialize for
 * GetConfigById, and rebuilds the list from that lookup in OnBeforeSerialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hot springs in order.
/// </summary>
[Serializable]
public class SpringConfigs
{
    private Dictionary<int, SpringConfig> _configs;

    [SerializeField]
    private List<SpringConfig> _configList;

    public SpringConfig GetConfigById(int id)
    {
        SpringConfig config = null;
        // An unknown Id gives null, and only debug builds log a warning.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SpringConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpringConfig>();
        _configList.AddRange(_configs.Values);
    }

    public List<SpringConfig> GetSpringList()
    {
        // Returns the serialized list itself, not a copy; after OnBeforeSerialize its order is the
        // dictionary's enumeration order.
        return _configList;
    }
}

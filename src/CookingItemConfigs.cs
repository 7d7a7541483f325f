using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cooking materials keyed by item id.
/// </summary>
[Serializable]
public class CookingItemConfigs
{
    private Dictionary<int, CookingItemConfig> _configs;

    [SerializeField]
    private List<CookingItemConfig> _configList;

    public CookingItemConfig GetConfigById(int id)
    {
        CookingItemConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingItemConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingItemConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingItemConfig>();
        _configList.AddRange(_configs.Values);
    }
}

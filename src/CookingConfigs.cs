/*
 * Holds foods both as a serialized list and as a dictionary for lookup. OnAfterDeserialize builds
 * the dictionary from the list, and OnBeforeSerialize rebuilds the list from the dictionary.
 * GetConfigById needs the dictionary, which is null until OnAfterDeserialize has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Foods keyed by FoodId.
/// </summary>
[Serializable]
public class CookingConfigs
{
    private Dictionary<int, CookingConfig> _configs;

    [SerializeField]
    private List<CookingConfig> _configList;

    public CookingConfig GetConfigById(int id)
    {
        CookingConfig config = null;
        // An unknown id leaves config null, and null is returned. The warning is logged only when
        // Global.DEBUG is set.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingConfig config for: " + id);
        }
        return config;
    }

    public Dictionary<int, CookingConfig> Configs { get { return _configs; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate FoodId throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].FoodId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingConfig>();
        // The list comes out in dictionary enumeration order, not in the order it was loaded.
        _configList.AddRange(_configs.Values);
    }
}

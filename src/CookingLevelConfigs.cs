/*
 * Keeps cooking levels both as a serialized list and as a dictionary keyed by Level.
 * OnAfterDeserialize fills the dictionary from the list, and OnBeforeSerialize fills the list from
 * the dictionary. GetConfigById and Configs use only the dictionary, which stays null until
 * OnAfterDeserialize has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cooking levels keyed by Level.
/// </summary>
[Serializable]
public class CookingLevelConfigs
{
    private Dictionary<int, CookingLevelConfig> _configs;

    [SerializeField]
    private List<CookingLevelConfig> _configList;

    public CookingLevelConfig GetConfigById(int id)
    {
        CookingLevelConfig config = null;
        // A missing level returns null; a warning is also logged only when Global.DEBUG is set.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingLevelConfig config for: " + id);
        }
        return config;
    }

    public Dictionary<int, CookingLevelConfig> Configs { get { return _configs; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Level throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Level, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingLevelConfig>();
        // A new list replaces the old one, so entries removed from the dictionary also drop out of
        // the serialized list.
        _configList.AddRange(_configs.Values);
    }
}

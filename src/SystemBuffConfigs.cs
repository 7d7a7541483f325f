/*
 * Keeps system buff rows in a serialized list and a dictionary keyed by Id. OnAfterDeserialize
 * must run before GetConfigById, since the dictionary stays null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// System buffs keyed by Id.
/// </summary>
[Serializable]
public class SystemBuffConfigs
{
    private Dictionary<int, SystemBuffConfig> _configs;

    [SerializeField]
    private List<SystemBuffConfig> _configList;

    public SystemBuffConfig GetConfigById(int id)
    {
        SystemBuffConfig config = null;
        // An unknown id gives null, and the warning is logged only when Global.DEBUG is set, so
        // callers must check for null.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SystemBuffConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SystemBuffConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // The list's previous contents are dropped and rebuilt from the dictionary's values.
        _configList = new List<SystemBuffConfig>();
        _configList.AddRange(_configs.Values);
    }
}

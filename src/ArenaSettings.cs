using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of ArenaSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class ArenaSettings
{
    private Dictionary<int, ArenaSetting> _configs;

    [SerializeField]
    private List<ArenaSetting> _configList;

    public ArenaSetting GetConfigById(int id)
    {
        ArenaSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ArenaSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ArenaSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ArenaSetting>();
        _configList.AddRange(_configs.Values);
    }
}

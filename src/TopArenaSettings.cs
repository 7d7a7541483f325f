using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of TopArenaSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class TopArenaSettings
{
    private Dictionary<int, TopArenaSetting> _configs;

    [SerializeField]
    private List<TopArenaSetting> _configList;

    public TopArenaSetting GetConfigById(int id)
    {
        TopArenaSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find TopArenaSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, TopArenaSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<TopArenaSetting>();
        _configList.AddRange(_configs.Values);
    }
}

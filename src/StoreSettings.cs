using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of StoreSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class StoreSettings
{
    private Dictionary<int, StoreSetting> _configs;

    [SerializeField]
    private List<StoreSetting> _configList;

    public StoreSetting GetConfigById(int id)
    {
        StoreSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find StoreSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StoreSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StoreSetting>();
        _configList.AddRange(_configs.Values);
    }
}

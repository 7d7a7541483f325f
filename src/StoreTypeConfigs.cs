using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shop types keyed by ShopType value.
/// </summary>
[Serializable]
public class StoreTypeConfigs
{
    private Dictionary<int, StoreTypeConfig> _configs;

    [SerializeField]
    private List<StoreTypeConfig> _configList;

    public StoreTypeConfig GetConfigById(int id)
    {
        StoreTypeConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find StoreTypeConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StoreTypeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StoreTypeConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// The shop type refreshed by this item, or -1 when no shop uses it.
    /// </summary>
    public int GetShopTypeByRefreshItem(int itemId)
    {
        for (int i = 0; i < _configList.Count; i++)
        {
            if (_configList[i].RefreshItem == itemId)
            {
                return _configList[i].Id;
            }
        }
        return -1;
    }
}

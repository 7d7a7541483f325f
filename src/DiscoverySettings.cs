/*
 * Stores DiscoverySetting rows in a dictionary keyed by ConfigId. LoadConfig fills it from a file,
 * and OnAfterDeserialize rebuilds it from the serialized list. OnBeforeSerialize copies the
 * dictionary back into that list. One of the two fill methods must run before any lookup, because
 * _configs is null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DiscoverySettings
{
    private Dictionary<int, DiscoverySetting> _configs;

    /// <summary>
    /// Only this list carries [SerializeField]; the dictionary has to be rebuilt from it.
    /// </summary>
    [SerializeField]
    private List<DiscoverySetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DiscoverySetting>(path, "ConfigId");
    }

    public DiscoverySetting GetConfigById(int id)
    {
        DiscoverySetting setting = null;
        _configs.TryGetValue(id, out setting);

        // A missing id returns null from both lookups, but only this one logs the miss, and only
        // when Global.DEBUG is set.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find DiscoverySetting config for: " + id);
        }

        return setting;
    }

    public DiscoverySetting FindConfigById(int id)
    {
        DiscoverySetting setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, DiscoverySetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DiscoverySetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigId in the list makes Dictionary.Add throw ArgumentException.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DiscoverySetting>();
        _configList.AddRange(_configs.Values);
    }
}

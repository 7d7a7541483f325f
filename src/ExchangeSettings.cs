/*
 * Indexes ExchangeSetting rows by ConfigID. LoadConfig fills the dictionary from a file, and
 * OnAfterDeserialize fills it from the serialized list. OnBeforeSerialize copies it back into that
 * list. Lookups throw until one fill path has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExchangeSettings
{
    private Dictionary<int, ExchangeSetting> _configs;

    [SerializeField]
    private List<ExchangeSetting> _configList;

    public void LoadConfig(string path)
    {
        // "ConfigID" must match the key field used in OnAfterDeserialize.
        _configs = ConfigLoader.Load<int, ExchangeSetting>(path, "ConfigID");
    }

    public ExchangeSetting GetConfigById(int id)
    {
        ExchangeSetting setting = null;
        _configs.TryGetValue(id, out setting);

        // Both lookups return null on a miss; only this one warns, when Global.DEBUG is set.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find ExchangeSetting config for: " + id);
        }

        return setting;
    }

    public ExchangeSetting FindConfigById(int id)
    {
        ExchangeSetting setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ExchangeSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExchangeSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigID makes Add throw ArgumentException.
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExchangeSetting>();
        _configList.AddRange(_configs.Values);
    }
}

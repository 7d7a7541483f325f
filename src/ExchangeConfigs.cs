/*
 * Indexes ExchangeConfig rows by Count. The dictionary is filled from a file by LoadConfig or from
 * the serialized list by OnAfterDeserialize, and OnBeforeSerialize writes it back to the list.
 * Lookups need one fill path first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExchangeConfigs
{
    private Dictionary<int, ExchangeConfig> _configs;

    [SerializeField]
    private List<ExchangeConfig> _configList;

    public void LoadConfig(string path)
    {
        // "Count" must match the field OnAfterDeserialize keys on.
        _configs = ConfigLoader.Load<int, ExchangeConfig>(path, "Count");
    }

    public ExchangeConfig GetConfigById(int id)
    {
        ExchangeConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // A count with no row returns null; only this lookup logs it, under Global.DEBUG.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find ExchangeConfig config for: " + id);
        }

        return setting;
    }

    public ExchangeConfig FindConfigById(int id)
    {
        ExchangeConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ExchangeConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExchangeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Two rows with the same Count make Add throw ArgumentException.
            _configs.Add(_configList[i].Count, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExchangeConfig>();
        _configList.AddRange(_configs.Values);
    }
}

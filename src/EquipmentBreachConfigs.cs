/*
 * Indexes EquipmentBreachConfig rows by BreachID. LoadConfig fills the dictionary from a file, and
 * OnAfterDeserialize fills it from the serialized list. OnBeforeSerialize copies it back to the
 * list. Lookups need one of the fill paths to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EquipmentBreachConfigs
{
    private Dictionary<int, EquipmentBreachConfig> _configs;

    [SerializeField]
    private List<EquipmentBreachConfig> _configList;

    public void LoadConfig(string path)
    {
        // The key column named here must match BreachID, the field OnAfterDeserialize keys on, so
        // both fill paths produce the same keys.
        _configs = ConfigLoader.Load<int, EquipmentBreachConfig>(path, "BreachID");
    }

    public EquipmentBreachConfig GetConfigById(int id)
    {
        EquipmentBreachConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // On a miss both lookups return null; this one also warns in debug builds.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find EquipmentBreachConfig config for: " + id);
        }

        return setting;
    }

    public EquipmentBreachConfig FindConfigById(int id)
    {
        EquipmentBreachConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, EquipmentBreachConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EquipmentBreachConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Rebuilds from scratch; two entries with the same BreachID make Add throw
            // ArgumentException.
            _configs.Add(_configList[i].BreachID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EquipmentBreachConfig>();
        _configList.AddRange(_configs.Values);
    }
}

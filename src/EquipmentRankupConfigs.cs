/*
 * Indexes EquipmentRankupConfig rows by RankID. The dictionary is filled either from a file by
 * LoadConfig or from the serialized list by OnAfterDeserialize, and OnBeforeSerialize writes it
 * back to the list. Lookups throw until one fill path has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EquipmentRankupConfigs
{
    private Dictionary<int, EquipmentRankupConfig> _configs;

    [SerializeField]
    private List<EquipmentRankupConfig> _configList;

    public void LoadConfig(string path)
    {
        // "RankID" must name the same field OnAfterDeserialize keys on.
        _configs = ConfigLoader.Load<int, EquipmentRankupConfig>(path, "RankID");
    }

    public EquipmentRankupConfig GetConfigById(int id)
    {
        EquipmentRankupConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // Both lookups return null for an unknown id; only this one warns, and only under
        // Global.DEBUG.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find EquipmentRankupConfig config for: " + id);
        }

        return setting;
    }

    public EquipmentRankupConfig FindConfigById(int id)
    {
        EquipmentRankupConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, EquipmentRankupConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EquipmentRankupConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Duplicate RankID entries make Add throw ArgumentException.
            _configs.Add(_configList[i].RankID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EquipmentRankupConfig>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Indexes EquipmentUpgradeConfig rows by Level. The dictionary is filled from a file by LoadConfig
 * or from the serialized list by OnAfterDeserialize, and OnBeforeSerialize copies it back.
 * GetUpgradeNeededMoney reads the row for a given level. One fill path must run before any lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EquipmentUpgradeConfigs
{
    private Dictionary<int, EquipmentUpgradeConfig> _configs;

    [SerializeField]
    private List<EquipmentUpgradeConfig> _configList;

    public void LoadConfig(string path)
    {
        // The key column "Level" must match the field OnAfterDeserialize keys on.
        _configs = ConfigLoader.Load<int, EquipmentUpgradeConfig>(path, "Level");
    }

    public EquipmentUpgradeConfig GetConfigById(int id)
    {
        EquipmentUpgradeConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // An unknown level returns null; only this lookup logs it, and only in debug builds.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find EquipmentUpgradeConfig config for: " + id);
        }

        return setting;
    }

    public EquipmentUpgradeConfig FindConfigById(int id)
    {
        EquipmentUpgradeConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, EquipmentUpgradeConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EquipmentUpgradeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A level that appears twice in the list makes Add throw ArgumentException.
            _configs.Add(_configList[i].Level, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EquipmentUpgradeConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Returns the row's UpgradeNeed, or 0 when no row exists for the level, so callers never get
    /// null. For example, an unlisted level 99 gives 0, plus a warning when Global.DEBUG is set.
    /// </summary>
    public int GetUpgradeNeededMoney(int level)
    {
        EquipmentUpgradeConfig config = GetConfigById(level);
        return config != null ? config.UpgradeNeed : 0;
    }
}

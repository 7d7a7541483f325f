/*
 * Indexes ExceedGrowthSetting rows by ID. LoadConfig fills the dictionary from a file,
 * OnAfterDeserialize fills it from the serialized list, and OnBeforeSerialize copies it back.
 * Until one of the fill paths runs, _configs is null and lookups throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExceedGrowthSettings
{
    private Dictionary<int, ExceedGrowthSetting> _configs;

    [SerializeField]
    private List<ExceedGrowthSetting> _configList;

    public void LoadConfig(string path)
    {
        // The "ID" column must match the field OnAfterDeserialize keys on.
        _configs = ConfigLoader.Load<int, ExceedGrowthSetting>(path, "ID");
    }

    public ExceedGrowthSetting GetConfigById(int id)
    {
        ExceedGrowthSetting setting = null;
        _configs.TryGetValue(id, out setting);

        // Both lookups give null for an unknown id; only this one warns, in debug builds.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find ExceedGrowthSetting config for: " + id);
        }

        return setting;
    }

    public ExceedGrowthSetting FindConfigById(int id)
    {
        ExceedGrowthSetting setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ExceedGrowthSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExceedGrowthSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A duplicate ID makes Add throw ArgumentException.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExceedGrowthSetting>();
        _configList.AddRange(_configs.Values);
    }
}

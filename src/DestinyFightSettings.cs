/*
 * Indexes DestinyFightSetting rows by ConfigID, built either by LoadConfig from a config file or
 * by OnAfterDeserialize from the serialized list. OnBeforeSerialize copies the rows back into that
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DestinyFightSettings
{
    private Dictionary<int, DestinyFightSetting> _configs;

    [SerializeField]
    private List<DestinyFightSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DestinyFightSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Returns null for an unknown id; when Global.DEBUG is set it also logs a warning naming the
    /// id.
    /// </summary>
    public DestinyFightSetting GetConfigById(int id)
    {
        DestinyFightSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DestinyFightSetting config for: " + id);
        }
        return config;
    }

    public DestinyFightSetting FindConfigById(int id)
    {
        DestinyFightSetting config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, DestinyFightSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DestinyFightSetting>();
        // Each ConfigID in the list must be unique, or Dictionary.Add throws ArgumentException and
        // the rebuild stops partway.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DestinyFightSetting>();
        _configList.AddRange(_configs.Values);
    }
}

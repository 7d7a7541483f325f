/*
 * Holds memory road settings keyed by ConfigId, loaded by LoadConfig from a table file or rebuilt
 * from _configList by OnAfterDeserialize. GetConfigById warns in debug builds when no row is
 * found, while FindConfigById returns null without a warning.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MemoryRoadSettings
{
    private Dictionary<int, MemoryRoadSetting> _configs;

    [UnityEngine.SerializeField]
    private List<MemoryRoadSetting> _configList;

    public void LoadConfig(string path)
    {
        // Rows are keyed by the "ConfigId" column of the table at path.
        _configs = ConfigLoader.Load<int, MemoryRoadSetting>(path, "ConfigId");
    }

    public MemoryRoadSetting GetConfigById(int id)
    {
        MemoryRoadSetting config = null;
        // On a miss, TryGetValue leaves config null, and that null is what gets returned.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MemoryRoadSetting config for: " + id);
        }

        return config;
    }

    public MemoryRoadSetting FindConfigById(int id)
    {
        MemoryRoadSetting config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, MemoryRoadSetting> Configs { get { return _configs; } }

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, MemoryRoadSetting>();
		for (int i=0; i<_configList.Count; ++i)
		{
			// Dictionary.Add throws if two rows share a ConfigId.
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<MemoryRoadSetting>();
		// Copies the current values into a new list for serialization.
		_configList.AddRange(_configs.Values);
	}
}

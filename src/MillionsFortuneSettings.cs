/*
 * Holds the millions fortune settings keyed by ConfigId, loaded by LoadConfig from a table file or
 * rebuilt by OnAfterDeserialize from the serialized _configList. OnBeforeSerialize copies the
 * dictionary back into the list. Lookups return null on a miss, and only GetConfigById logs a
 * warning, in debug builds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MillionsFortuneSettings
{
    /// <summary>
    /// Null until LoadConfig or OnAfterDeserialize assigns it, so every lookup requires one of them
    /// to run first.
    /// </summary>
    private Dictionary<int, MillionsFortuneSetting> _configs;

    [UnityEngine.SerializeField]
    private List<MillionsFortuneSetting> _configList;

    public void LoadConfig(string path)
    {
        // Rows are keyed by the "ConfigId" column of the table at path.
        _configs = ConfigLoader.Load<int, MillionsFortuneSetting>(path, "ConfigId");
    }

    public MillionsFortuneSetting GetConfigById(int id)
    {
        MillionsFortuneSetting config = null;
        _configs.TryGetValue(id, out config);

        // The warning appears only in debug builds; in release builds a miss returns null
        // silently.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MillionsFortuneSetting config for: " + id);
        }

        return config;
    }

    public MillionsFortuneSetting FindConfigById(int id)
    {
        MillionsFortuneSetting config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, MillionsFortuneSetting> Configs { get { return _configs; } }

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, MillionsFortuneSetting>();
		for (int i=0; i<_configList.Count; ++i)
		{
			// A duplicate ConfigId in the list makes Dictionary.Add throw, which stops the rebuild
			// partway.
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<MillionsFortuneSetting>();
		// Creates a new list on each call, in dictionary enumeration order.
		_configList.AddRange(_configs.Values);
	}
}

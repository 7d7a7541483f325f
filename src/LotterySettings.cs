/*
 * Holds the lottery settings table as a dictionary keyed by ConfigId, loaded from a file by
 * LoadConfig or rebuilt from the serialized _configList by OnAfterDeserialize. GetConfigById logs
 * a debug warning on a miss, while FindConfigById returns null without one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class LotterySettings
{
    private Dictionary<int, LotterySetting> _configs;

	[UnityEngine.SerializeField]
	private List<LotterySetting> _configList;

    public void LoadConfig(string path)
    {
        // Rows are keyed by their "ConfigId" column, not "Id".
        _configs = ConfigLoader.Load<int, LotterySetting>(path, "ConfigId");
    }

    public LotterySetting GetConfigById(int id)
    {
        LotterySetting config = null;
        _configs.TryGetValue(id, out config);

        // A missing entry returns null; the warning is written only when Global.DEBUG is set.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LotterySetting config for: " + id);
        }

        return config;
    }

    public LotterySetting FindConfigById(int id)
    {
        LotterySetting config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, LotterySetting> Configs { get { return _configs; } }

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, LotterySetting>();
		for (int i=0; i<_configList.Count; ++i)
		{
			// A repeated ConfigId in the list makes Dictionary.Add throw.
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<LotterySetting>();
		// Creates a new list from the dictionary's values each time, so edits made to the old list
		// are discarded.
		_configList.AddRange(_configs.Values);
	}
}

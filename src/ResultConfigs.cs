/*
 * Indexes ResultConfig records by ConfigID. LoadConfig fills them from a file, or
 * OnAfterDeserialize rebuilds them from the serialized list, which OnBeforeSerialize refills from
 * the dictionary's values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ResultConfigs
{
	private Dictionary<int, ResultConfig> _configs;

	[SerializeField]
	private List<ResultConfig> _configList;

	public ResultConfigs() {}

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, ResultConfig>(path, "ConfigID");
	}

	public ResultConfig GetConfigById(int id)
	{
		ResultConfig config = null;
		_configs.TryGetValue(id, out config);
		// Null is returned on a miss in every build; only the warning depends on Global.DEBUG.
		if (Global.DEBUG && config == null) {
			Debug.LogWarning("Failed to find ResultConfig config for: " + id);
		}
		return config;
	}

	public ResultConfig FindConfigById(int id)
	{
		ResultConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, ResultConfig> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, ResultConfig>();
		for (int i = 0; i < _configList.Count; i++) {
			_configs.Add(_configList[i].ConfigID, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		// A fresh list replaces the old one, so entries removed from the dictionary drop out too.
		_configList = new List<ResultConfig>();
		_configList.AddRange(_configs.Values);
	}
}

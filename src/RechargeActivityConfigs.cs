/*
 * Stores recharge activity configs keyed by ActivityType. LoadConfig fills them from a file, or
 * OnAfterDeserialize rebuilds them from the serialized list, which OnBeforeSerialize refills from
 * the dictionary's values. A lookup made before either filler runs hits a null dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeActivityConfigs
{
	private Dictionary<int, RechargeActivityConfig> _configs;

	[SerializeField]
	private List<RechargeActivityConfig> _configList;

	public RechargeActivityConfigs() {}

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, RechargeActivityConfig>(path, "ActivityType");
	}

	public RechargeActivityConfig GetConfigById(int id)
	{
		RechargeActivityConfig config = null;
		_configs.TryGetValue(id, out config);
		// A missing id yields null either way; only the warning depends on Global.DEBUG.
		if (Global.DEBUG && config == null) {
			Debug.LogWarning("Failed to find RechargeActivityConfig config for: " + id);
		}
		return config;
	}

	public RechargeActivityConfig FindConfigById(int id)
	{
		RechargeActivityConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, RechargeActivityConfig> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RechargeActivityConfig>();
		for (int i = 0; i < _configList.Count; i++) {
			// Dictionary.Add throws on a repeated ActivityType, so the list must hold unique keys.
			_configs.Add(_configList[i].ActivityType, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<RechargeActivityConfig>();
		_configList.AddRange(_configs.Values);
	}

	public List<RechargeActivityConfig> ConfigList {
		get {
			return _configList;
		}
	}
}

/*
 * Holds level settings keyed by ConfigId, mirroring the item table: LoadConfig or
 * OnAfterDeserialize must run before any lookup, since both lookups read the dictionary directly.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelSettings {
	Dictionary<int, LevelSetting>	_configs;

	[SerializeField]
	List<LevelSetting>	_configList;
	
	public  void LoadConfig(string path) {
		_configs = ConfigLoader.Load<int, LevelSetting>(path, "ConfigId");
	}

	public LevelSetting GetConfigById(int id) {
		LevelSetting config = null;
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG) {
			Debug.LogWarning("Failed to find LevelSetting config for: " + id);
		}

		return config;
	}

	public LevelSetting FindConfigById(int id) {
		LevelSetting config = null;
		_configs.TryGetValue(id, out config);

		return config;
	}

	public Dictionary<int, LevelSetting> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize() {
		_configs = new Dictionary<int, LevelSetting>();

		// A repeated ConfigId in the list makes Dictionary.Add throw.
		for (var i = 0; i < _configList.Count; ++i) {
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	/// <summary>
	/// Rebuilds the list from scratch each time, in the dictionary's enumeration order.
	/// </summary>
	public void OnBeforeSerialize() {
		_configList = new List<LevelSetting>();
		_configList.AddRange(_configs.Values);
	}
}

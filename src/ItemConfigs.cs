/*
 * Holds item configurations keyed by item ID: LoadConfig fills the dictionary through
 * ConfigLoader, OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize
 * copies its values back. GetConfigById warns on a miss in debug builds; FindConfigById returns
 * null silently.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemConfigs{
	Dictionary<int, ItemConfig>	_configs;

	[SerializeField]
	List<ItemConfig>	_configList;


	public  void LoadConfig(string path) {
		_configs = ConfigLoader.Load<int, ItemConfig>(path, "ItemID");
		CheckData();
	}

	public ItemConfig GetConfigById(int id) {
		ItemConfig config = null;
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG) {
			Debug.LogWarning("Failed to find ItemConfig config for: " + id);
		}

		return config;
	}

	public ItemConfig FindConfigById(int id) {
		ItemConfig config = null;
		_configs.TryGetValue(id, out config);
		
		return config;
	}

	public Dictionary<int, ItemConfig> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize() {
		_configs = new Dictionary<int, ItemConfig>();

		for (var i = 0; i < _configList.Count; ++i) {
			// Dictionary.Add throws on a repeated ItemID, so the list must hold unique IDs.
			_configs.Add(_configList[i].ItemID, _configList[i]);
		}
	}

	public void OnBeforeSerialize() {
		_configList = new List<ItemConfig>();
		_configList.AddRange(_configs.Values);
	}

	void CheckData()
	{
	}
}

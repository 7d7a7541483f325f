/*
 * Indexes RechargeCommoditySetting entries by CommodityTypeID. LoadConfig fills them from a file,
 * or OnAfterDeserialize rebuilds them from the serialized list, and OnBeforeSerialize writes the
 * dictionary's values back to that list. GetConfigById and FindConfigById differ only in the debug
 * warning on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeCommoditySettings
{
	/// <summary>
	/// Null until LoadConfig or OnAfterDeserialize runs; both replace it outright rather than
	/// merging into it.
	/// </summary>
	private Dictionary<int, RechargeCommoditySetting> _configs;

	[SerializeField]
	private List<RechargeCommoditySetting> _configList;

	public RechargeCommoditySettings() {}

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, RechargeCommoditySetting>(path, "CommodityTypeID");
	}

	public RechargeCommoditySetting GetConfigById(int id)
	{
		RechargeCommoditySetting config = null;
		_configs.TryGetValue(id, out config);
		if (Global.DEBUG && config == null) {
			Debug.LogWarning("Failed to find RechargeCommoditySetting config for: " + id);
		}
		return config;
	}

	public RechargeCommoditySetting FindConfigById(int id)
	{
		RechargeCommoditySetting config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, RechargeCommoditySetting> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RechargeCommoditySetting>();
		for (int i = 0; i < _configList.Count; i++) {
			_configs.Add(_configList[i].CommodityTypeID, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<RechargeCommoditySetting>();
		// Dictionary value order is not guaranteed, so the rebuilt list may not keep file order.
		_configList.AddRange(_configs.Values);
	}

	public List<RechargeCommoditySetting> ConfigList {
		get {
			return _configList;
		}
	}
}

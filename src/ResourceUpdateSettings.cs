/*
 * Indexes ResourceUpdateSetting records by ConfigID. LoadConfig fills them from a file, or
 * OnAfterDeserialize rebuilds them from the serialized list, and OnBeforeSerialize copies the
 * dictionary's values back into that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ResourceUpdateSettings
{
	private Dictionary<int, ResourceUpdateSetting> _configs;

	[SerializeField]
	private List<ResourceUpdateSetting> _configList;

	public ResourceUpdateSettings() {}

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, ResourceUpdateSetting>(path, "ConfigID");
	}

	public ResourceUpdateSetting GetConfigById(int id)
	{
		ResourceUpdateSetting config = null;
		_configs.TryGetValue(id, out config);
		// A missing id returns null regardless; the warning needs Global.DEBUG.
		if (config == null && Global.DEBUG) {
			Debug.LogWarning("Failed to find ResourceUpdateSetting config for: " + id);
		}
		return config;
	}

	public ResourceUpdateSetting FindConfigById(int id)
	{
		ResourceUpdateSetting config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, ResourceUpdateSetting> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, ResourceUpdateSetting>();
		// A null _configList throws here, and a repeated ConfigID makes Add throw.
		for (int i = 0; i < _configList.Count; i++) {
			_configs.Add(_configList[i].ConfigID, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<ResourceUpdateSetting>();
		_configList.AddRange(_configs.Values);
	}
}

/*
 * Indexes RechargeGrowthCardConfig entries by CommodityID. LoadConfig fills them from a file, or
 * OnAfterDeserialize rebuilds them from the serialized list, with OnBeforeSerialize copying the
 * dictionary's values back into that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeGrowthCardConfigs
{
	private Dictionary<int, RechargeGrowthCardConfig> _configs;

	[SerializeField]
	private List<RechargeGrowthCardConfig> _configList;

	public RechargeGrowthCardConfigs() {}

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, RechargeGrowthCardConfig>(path, "CommodityID");
	}

	public RechargeGrowthCardConfig GetConfigById(int id)
	{
		RechargeGrowthCardConfig config = null;
		_configs.TryGetValue(id, out config);
		// Returns null on a miss in any build; Global.DEBUG only adds the warning.
		if (Global.DEBUG && config == null) {
			Debug.LogWarning("Failed to find RechargeGrowthCardConfig config for: " + id);
		}
		return config;
	}

	public RechargeGrowthCardConfig FindConfigById(int id)
	{
		RechargeGrowthCardConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, RechargeGrowthCardConfig> Configs {
		get {
			return _configs;
		}
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RechargeGrowthCardConfig>();
		for (int i = 0; i < _configList.Count; i++) {
			// Two entries with the same CommodityID make Add throw, leaving the dictionary partly
			// filled.
			_configs.Add(_configList[i].CommodityID, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<RechargeGrowthCardConfig>();
		_configList.AddRange(_configs.Values);
	}
}

/*
 * Holds RoleSchemaLotteryConfig rows in a dictionary keyed by Id. LoadConfig builds it from a file
 * path, or OnAfterDeserialize builds it from the serialized list, and OnBeforeSerialize flattens
 * it back into that list. GetConfigById logs misses under Global.DEBUG, while FindConfigById
 * returns null silently.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoleSchemaLotteryConfigs
{
	private Dictionary<int, RoleSchemaLotteryConfig> _configs;

	[SerializeField]
	private List<RoleSchemaLotteryConfig> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, RoleSchemaLotteryConfig>(path, "Id");
	}
	
	public RoleSchemaLotteryConfig GetConfigById(int id)
	{
		RoleSchemaLotteryConfig config = null;
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning("Failed to find RoleSchemaLotteryConfig config for: " + id);
		}
		return config;
	}

	public RoleSchemaLotteryConfig FindConfigById(int id)
	{
		RoleSchemaLotteryConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}
	
	public Dictionary<int, RoleSchemaLotteryConfig> Configs
	{
		get { return _configs; }
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RoleSchemaLotteryConfig>();
		for (int i = 0; i < _configList.Count; ++i)
		{
			// Dictionary.Add throws ArgumentException if two list entries share an Id, and a null
			// _configList throws as soon as its Count is read.
			_configs.Add(_configList[i].Id, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<RoleSchemaLotteryConfig>();
		_configList.AddRange(_configs.Values);
	}
}

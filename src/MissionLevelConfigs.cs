/*
 * Works as the same lookup container as MissionConfigs, here for MissionLevelConfig. It holds a
 * ConfigId-keyed dictionary that is built by LoadConfig or rebuilt from _configList, and it is
 * flattened back into that list before serialization.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MissionLevelConfigs  {
	//All deserialized MissionLevelConfig
	private Dictionary<int, MissionLevelConfig> _configs;
	
	[SerializeField]
	private List<MissionLevelConfig> _configList;
	
	public MissionLevelConfigs() {}
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, MissionLevelConfig>(path, "ConfigId");
		CheckData();
	}

	public MissionLevelConfig GetConfigById(int id)
	{
		MissionLevelConfig ret = null;
		_configs.TryGetValue(id, out ret);
		if(ret == null && Global.DEBUG)
			Debug.LogWarning("Failed to find MissionLevelConfig config for: "+ id);
		return ret;
	}

	public MissionLevelConfig FindConfigById(int id)
	{
		MissionLevelConfig ret = null;
		_configs.TryGetValue(id, out ret);	
		return ret;
	}
	
	
	public Dictionary<int, MissionLevelConfig> Configs
	{
		get
		{
			return _configs;
		}
	}
	
	public void OnAfterDeserialize () 
	{
		_configs = new Dictionary<int, MissionLevelConfig>();
		for(int i=0; i < _configList.Count; ++i)
		{
			// Dictionary.Add throws on a ConfigId that is already present, so two list entries
			// with the same id stop the rebuild partway.
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize () 
	{
		// A new list is built on each call, and its order follows the dictionary's enumeration,
		// not any earlier list order.
		_configList = new List<MissionLevelConfig>();
		_configList.AddRange(_configs.Values);
	}
	
	public void CheckData()
	{
	}
}

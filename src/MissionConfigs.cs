/*
 * Indexes MissionConfig records by ConfigId. LoadConfig fills the dictionary from a path,
 * OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize copies it back
 * into that list. One of the two fill paths must run before any lookup, since _configs starts
 * null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MissionConfigs  {
	//All deserialized MissionConfig
	private Dictionary<int, MissionConfig> _configs;
	
	[SerializeField]
	private List<MissionConfig> _configList;
	
	public MissionConfigs() {}
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, MissionConfig>(path, "ConfigId");
		CheckData();
	}

	/// <summary>
	/// Returns null for an unknown id, as FindConfigById does, but also logs a warning when
	/// Global.DEBUG is set.
	/// </summary>
	public MissionConfig GetConfigById(int id)
	{
		MissionConfig ret = null;
		_configs.TryGetValue(id, out ret);
		if(ret == null && Global.DEBUG)
			Debug.LogWarning("Failed to find MissionConfig config for: "+ id);
		return ret;
	}

	public MissionConfig FindConfigById(int id)
	{
		MissionConfig ret = null;
		_configs.TryGetValue(id, out ret);	
		return ret;
	}
	
	
	public Dictionary<int, MissionConfig> Configs
	{
		get
		{
			return _configs;
		}
	}
	
	public void OnAfterDeserialize () 
	{
		_configs = new Dictionary<int, MissionConfig>();
		for(int i=0; i < _configList.Count; ++i)
		{
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize () 
	{
		_configList = new List<MissionConfig>();
		_configList.AddRange(_configs.Values);
	}
	
	public void CheckData()
	{
	}
}

/*
 * Keeps MissionSetting records in a dictionary keyed by ConfigId, with _configList as the
 * serialized copy. LoadConfig or OnAfterDeserialize must fill the dictionary before lookups or
 * Configs are used, and OnBeforeSerialize also needs it filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MissionSettings  {
	//All deserialized MissionSetting
	private Dictionary<int, MissionSetting> _configs;
	
	[SerializeField]
	private List<MissionSetting> _configList;
	
	public MissionSettings() {}
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, MissionSetting>(path, "ConfigId");
		// CheckData has an empty body, so no validation runs after loading.
		CheckData();
	}

	public MissionSetting GetConfigById(int id)
	{
		MissionSetting ret = null;
		_configs.TryGetValue(id, out ret);
		if(ret == null && Global.DEBUG)
			Debug.LogWarning("Failed to find MissionSetting config for: "+ id);
		return ret;
	}

	/// <summary>
	/// Silent lookup that returns null for an unknown id, without the debug warning GetConfigById
	/// logs.
	/// </summary>
	public MissionSetting FindConfigById(int id)
	{
		MissionSetting ret = null;
		_configs.TryGetValue(id, out ret);	
		return ret;
	}
	
	
	public Dictionary<int, MissionSetting> Configs
	{
		get
		{
			return _configs;
		}
	}
	
	public void OnAfterDeserialize () 
	{
		_configs = new Dictionary<int, MissionSetting>();
		for(int i=0; i < _configList.Count; ++i)
		{
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize () 
	{
		_configList = new List<MissionSetting>();
		_configList.AddRange(_configs.Values);
	}
	
	public void CheckData()
	{
	}
}

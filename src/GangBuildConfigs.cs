/*
 * Indexes GangBuildConfig rows by BuildID. They are loaded from a file by LoadConfig or rebuilt
 * from the serialized list, and OnBeforeSerialize copies them back. GetGangBuildlList exposes that
 * list for callers that need every building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GangBuildConfigs{

	private Dictionary<int, GangBuildConfig> _configs;
	[SerializeField]
	private List<GangBuildConfig> _configList;

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, GangBuildConfig>(path, "BuildID");
	}
	
	public GangBuildConfig GetConfigById(int id)
	{
		GangBuildConfig config = null;
		_configs.TryGetValue(id, out config);
		
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find GangBuildConfig config for: " + id);
		}
		
		return config;
	}
	
	public GangBuildConfig FindConfigById(int id)
	{
		GangBuildConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, GangBuildConfig> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, GangBuildConfig>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// A repeated BuildID makes Dictionary.Add throw.
			_configs.Add(_configList[i].BuildID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<GangBuildConfig>();
		_configList.AddRange (_configs.Values);
	}

	/// <summary>
	/// Returns the serialized list itself; it holds what was last deserialized or copied in by
	/// OnBeforeSerialize, not what LoadConfig read.
	/// </summary>
	public List<GangBuildConfig> GetGangBuildlList(){
		return _configList;
	}
}

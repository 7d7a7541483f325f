/*
 * Indexes GangBuildLevelConfig rows by their BuildID field. The rows are filled by LoadConfig from
 * a file or by OnAfterDeserialize from the serialized list, and written back by OnBeforeSerialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GangBuildLevelConfigs{

	private Dictionary<int, GangBuildLevelConfig> _configs;
	[SerializeField]
	private List<GangBuildLevelConfig> _configList;

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, GangBuildLevelConfig>(path, "BuildID");
	}
	
	/// <summary>
	/// The id passed in is compared with each row's BuildID field; a miss gives null and, in DEBUG
	/// only, a warning.
	/// </summary>
	public GangBuildLevelConfig GetConfigById(int id)
	{
		GangBuildLevelConfig config = null;
		_configs.TryGetValue(id, out config);
		
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find GangBuildLevelConfig config for: " + id);
		}
		
		return config;
	}
	
	public GangBuildLevelConfig FindConfigById(int id)
	{
		GangBuildLevelConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, GangBuildLevelConfig> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, GangBuildLevelConfig>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// Two rows with the same BuildID make Dictionary.Add throw.
			_configs.Add(_configList[i].BuildID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<GangBuildLevelConfig>();
		_configList.AddRange (_configs.Values);
	}
}

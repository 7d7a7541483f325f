/*
 * Indexes gang battle award rows by ID for lookup. LoadConfig fills the dictionary from a file,
 * OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize writes it back.
 * ConfigList hands out that list for callers that walk every row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GangBattleAwardConfigs{

	private Dictionary<int, GangBattleAwardConfig> _configs;
	[SerializeField]
	private List<GangBattleAwardConfig> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, GangBattleAwardConfig>(path, "ID");
	}
	
	public GangBattleAwardConfig GetConfigById(int id)
	{
		GangBattleAwardConfig config = null;
		_configs.TryGetValue(id, out config);
		
		// An unknown id returns null; only a DEBUG build also logs a warning.
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find GangBattleAwardConfig config for: " + id);
		}
		
		return config;
	}
	
	public GangBattleAwardConfig FindConfigById(int id)
	{
		GangBattleAwardConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, GangBattleAwardConfig> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, GangBattleAwardConfig>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// Duplicate IDs make Dictionary.Add throw during the rebuild.
			_configs.Add(_configList[i].ID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<GangBattleAwardConfig>();
		_configList.AddRange (_configs.Values);
	}
	
	/// <summary>
	/// Returns the serialized list by reference; LoadConfig leaves it untouched.
	/// </summary>
	public List<GangBattleAwardConfig> ConfigList(){
		return _configList;
	}
}

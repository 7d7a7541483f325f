/*
 * Indexes GangBattleSetting rows by ConfigID. LoadConfig reads them from a file, and the serialize
 * pair moves them between this dictionary and the serialized list. _configs stays null until one
 * of those runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GangBattleSettings{

	private Dictionary<int, GangBattleSetting> _configs;
	[SerializeField]
	private List<GangBattleSetting> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, GangBattleSetting>(path, "ConfigID");
	}
	
	public GangBattleSetting GetConfigById(int id)
	{
		GangBattleSetting config = null;
		_configs.TryGetValue(id, out config);
		
		// Returns null when the id is absent and warns only in a DEBUG build.
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find GangBattleSetting config for: " + id);
		}
		
		return config;
	}
	
	public GangBattleSetting FindConfigById(int id)
	{
		GangBattleSetting config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, GangBattleSetting> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, GangBattleSetting>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// A duplicate ConfigID makes Dictionary.Add throw.
			_configs.Add(_configList[i].ConfigID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<GangBattleSetting>();
		_configList.AddRange (_configs.Values);
	}
}

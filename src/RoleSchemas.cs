/*
 * Maps RoleSchema rows by Id. LoadConfig or OnAfterDeserialize must fill the dictionary before
 * GetConfigById, FindConfigById, Configs or OnBeforeSerialize are used, since each of those reads
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoleSchemas
{
	private Dictionary<int, RoleSchema> _configs;

	[SerializeField]
	private List<RoleSchema> _configList;
	
	public void LoadConfig(string path)
	{
		// This replaces the whole dictionary with what ConfigLoader returns for the path, so rows
		// held before are dropped.
		_configs = ConfigLoader.Load<int, RoleSchema>(path, "Id");
	}
	
	public RoleSchema GetConfigById(int id)
	{
		RoleSchema config = null;
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning("Failed to find RoleSchema config for: " + id);
		}
		return config;
	}

	public RoleSchema FindConfigById(int id)
	{
		RoleSchema config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}
	
	public Dictionary<int, RoleSchema> Configs
	{
		get { return _configs; }
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RoleSchema>();
		for (int i = 0; i < _configList.Count; ++i)
		{
			_configs.Add(_configList[i].Id, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<RoleSchema>();
		_configList.AddRange(_configs.Values);
	}
}

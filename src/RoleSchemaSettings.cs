/*
 * Keeps RoleSchemaSetting rows in a dictionary keyed by ConfigId, filled by LoadConfig or rebuilt
 * from _configList by OnAfterDeserialize. Lookups need one of these to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoleSchemaSettings
{
	private Dictionary<int, RoleSchemaSetting> _configs;
	
	[SerializeField]
	private List<RoleSchemaSetting> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, RoleSchemaSetting>(path, "ConfigId");
	}
	
	public RoleSchemaSetting GetConfigById(int id)
	{
		RoleSchemaSetting config = null;
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning("Failed to find RoleSchemaSetting config for: " + id);
		}
		return config;
	}

	public RoleSchemaSetting FindConfigById(int id)
	{
		RoleSchemaSetting config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}
	
	public Dictionary<int, RoleSchemaSetting> Configs
	{
		get { return _configs; }
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RoleSchemaSetting>();
		for (int i = 0; i < _configList.Count; ++i)
		{
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		// A fresh list is built on each call, so entries removed from the dictionary do not
		// linger. The list order follows the dictionary's enumeration, not ConfigId order.
		_configList = new List<RoleSchemaSetting>();
		_configList.AddRange(_configs.Values);
	}
}

/*
 * Indexes RoleSchemaGrade rows by ConfigId. LoadConfig fills the dictionary from a path, and
 * OnAfterDeserialize rebuilds it from the serialized list. One of the two must run before any
 * lookup, Configs access or OnBeforeSerialize, because all of them read _configs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoleSchemaGrades
{
	private Dictionary<int, RoleSchemaGrade> _configs;

	[SerializeField]
	private List<RoleSchemaGrade> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, RoleSchemaGrade>(path, "ConfigId");
	}
	
	public RoleSchemaGrade GetConfigById(int id)
	{
		RoleSchemaGrade config = null;
		// On a miss TryGetValue leaves config null, so the caller gets null back. The warning
		// fires only when Global.DEBUG is set.
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning("Failed to find RoleSchemaGrade config for: " + id);
		}
		return config;
	}

	public RoleSchemaGrade FindConfigById(int id)
	{
		RoleSchemaGrade config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}
	
	public Dictionary<int, RoleSchemaGrade> Configs
	{
		get { return _configs; }
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, RoleSchemaGrade>();
		for (int i = 0; i < _configList.Count; ++i)
		{
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<RoleSchemaGrade>();
		_configList.AddRange(_configs.Values);
	}
}

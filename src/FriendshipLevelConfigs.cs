/*
 * Indexes FriendshipLevelConfig rows by their ID. LoadConfig reads them from a file through
 * ConfigLoader, and the serialize pair converts between this dictionary and the serialized list.
 * Lookups fail until one of those fills _configs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class FriendshipLevelConfigs
{
	private Dictionary<int, FriendshipLevelConfig> _configs;
	[SerializeField]
	private List<FriendshipLevelConfig> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, FriendshipLevelConfig>(path, "ID");
	}
	
	/// <summary>
	/// Returns null for an unknown id; a warning is logged as well only when Global.DEBUG is set.
	/// </summary>
	public FriendshipLevelConfig GetConfigById(int id)
	{
		FriendshipLevelConfig config = null;
		_configs.TryGetValue(id, out config);
		
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find FriendshipLevelConfig config for: " + id);
		}
		
		return config;
	}
	
	/// <summary>
	/// The silent lookup, for callers that expect an id to be absent.
	/// </summary>
	public FriendshipLevelConfig FindConfigById(int id)
	{
		FriendshipLevelConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, FriendshipLevelConfig> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, FriendshipLevelConfig>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// A duplicate ID in the list makes Dictionary.Add throw, and the rebuild stops there.
			_configs.Add(_configList[i].ID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<FriendshipLevelConfig>();
		_configList.AddRange (_configs.Values);
	}
}

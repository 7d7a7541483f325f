/*
 * Holds one friendship row of two integers and a collection that indexes such rows by
 * FriendshipID. LoadConfig fills the dictionary from a file through ConfigLoader.
 * OnAfterDeserialize rebuilds the dictionary from the serialized list, and OnBeforeSerialize
 * copies it back into that list. One of the two fillers has to run before any lookup, since
 * _configs starts out null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FriendshipConfig{
	[SerializeField]
	private int _friendshipID;
	[SerializeField]
	private int _friendshipName;

	public int FriendshipID { 
		get {return _friendshipID;} 
		set {_friendshipID = value;} 
	}
	public int FriendshipName { 
		get {return _friendshipName;} 
		set {_friendshipName = value;} 
	}
}

[System.Serializable]
public class FriendshipConfigs
{
	/// <summary>
	/// Not serialized; it is assigned only by LoadConfig or OnAfterDeserialize.
	/// </summary>
	private Dictionary<int, FriendshipConfig> _configs;
	[SerializeField]
	private List<FriendshipConfig> _configList;

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, FriendshipConfig>(path, "FriendshipID");
	}
	
	public FriendshipConfig GetConfigById(int id)
	{
		FriendshipConfig config = null;
		_configs.TryGetValue(id, out config);
		
		// A missing id gives null here and in FindConfigById; only this lookup warns, and only
		// when Global.DEBUG is on.
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find FriendshipConfig config for: " + id);
		}
		
		return config;
	}
	
	public FriendshipConfig FindConfigById(int id)
	{
		FriendshipConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, FriendshipConfig> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, FriendshipConfig>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// A repeated FriendshipID makes Dictionary.Add throw, which stops the rebuild.
			_configs.Add(_configList[i].FriendshipID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<FriendshipConfig>();
		_configList.AddRange (_configs.Values);
	}
}

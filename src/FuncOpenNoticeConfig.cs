/*
 * Stores, for each goal, a system id and a start and end prompt level, and collects these rows
 * keyed by GoalID. The dictionary is filled either by LoadConfig from a file or by
 * OnAfterDeserialize from the serialized list, and OnBeforeSerialize writes it back. ConfigList
 * exposes that list directly, so it reflects only the last serialize round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FuncOpenNoticeConfig{
	[SerializeField]
	private int _goalID;
	[SerializeField]
	private int _systemID;
	[SerializeField]
	private int _starPromptLevel;
	[SerializeField]
	private int _endPromptLevel;

	public int GoalID { 
		get {return _goalID;} 
		set {_goalID = value;} 
	}
	public int SystemID { 
		get {return _systemID;} 
		set {_systemID = value;} 
	}
	public int StarPromptLevel { 
		get {return _starPromptLevel;} 
		set {_starPromptLevel = value;} 
	}
	public int EndPromptLevel { 
		get {return _endPromptLevel;} 
		set {_endPromptLevel = value;} 
	}
}

[System.Serializable]
public class FuncOpenNoticeConfigs
{
	/// <summary>
	/// Null until LoadConfig or OnAfterDeserialize runs, so lookups before either would throw.
	/// </summary>
	private Dictionary<int, FuncOpenNoticeConfig> _configs;
	[SerializeField]
	private List<FuncOpenNoticeConfig> _configList;

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, FuncOpenNoticeConfig>(path, "GoalID");
	}
	
	public FuncOpenNoticeConfig GetConfigById(int id)
	{
		FuncOpenNoticeConfig config = null;
		_configs.TryGetValue(id, out config);
		
		if(Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find FuncOpenNoticeConfig config for: " + id);
		}
		
		return config;
	}
	
	public FuncOpenNoticeConfig FindConfigById(int id)
	{
		FuncOpenNoticeConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, FuncOpenNoticeConfig> Configs
	{
		get {return _configs;}
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, FuncOpenNoticeConfig>();
		for(int i = 0; i < _configList.Count; i++)
		{
			// A repeated GoalID makes Dictionary.Add throw.
			_configs.Add(_configList[i].GoalID, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<FuncOpenNoticeConfig>();
		// The list order follows the dictionary's enumeration order, not the order of the source
		// file.
		_configList.AddRange (_configs.Values);
	}

	/// <summary>
	/// Returns the list itself, not a copy. LoadConfig does not update it, so it matches the
	/// dictionary only after OnBeforeSerialize or deserialization.
	/// </summary>
	public List<FuncOpenNoticeConfig> ConfigList{
		get { return _configList;}
	}
}

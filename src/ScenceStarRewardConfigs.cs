/*
 * Stores ScenceStarRewardConfig rows in a dictionary keyed by ConfigId. LoadConfig fills it, or
 * OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize copies it back.
 * Besides single-id lookups, GetStartRewardConfigByChapterId returns every row whose SceneId
 * equals the given chapter id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScenceStarRewardConfigs
{
	private Dictionary<int, ScenceStarRewardConfig> _configs;

	[SerializeField]
	private List<ScenceStarRewardConfig> _configList;
	
	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, ScenceStarRewardConfig>(path, "ConfigId");
		// CheckData runs only on this load path, because OnAfterDeserialize rebuilds the
		// dictionary without calling it.
		CheckData();
	}
	
	public ScenceStarRewardConfig GetConfigById(int id)
	{
		ScenceStarRewardConfig config = null;
		_configs.TryGetValue(id, out config);
		if (config == null && Global.DEBUG)
		{
			UnityEngine.Debug.LogWarning("Failed to find ScenceStarRewardConfig config for: " + id);
		}
		return config;
	}

	public ScenceStarRewardConfig FindConfigById(int id)
	{
		ScenceStarRewardConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}
	
	public Dictionary<int, ScenceStarRewardConfig> Configs
	{
		get { return _configs; }
	}
	
	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, ScenceStarRewardConfig>();
		for (int i = 0; i < _configList.Count; ++i)
		{
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}
	
	public void OnBeforeSerialize()
	{
		_configList = new List<ScenceStarRewardConfig>();
		_configList.AddRange(_configs.Values);
	}
	
	public void CheckData()
	{
	}

	public List<ScenceStarRewardConfig> GetStartRewardConfigByChapterId (int chapterId)
	{
		List<ScenceStarRewardConfig> configList = new List<ScenceStarRewardConfig>();
		// This is a linear scan over all rows. Every call returns a new list, empty when nothing
		// matches, ordered by dictionary enumeration rather than by ConfigId or StarNum.
		foreach(KeyValuePair<int,ScenceStarRewardConfig> kvp in this.Configs) {
			if(kvp.Value.SceneId == chapterId) {
				configList.Add(kvp.Value);
			}
		}
		return configList;
	}

}

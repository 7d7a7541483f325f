/*
 * Indexes soul ability rows by ID. LoadConfig reads a table file keyed on the ID column into the
 * dictionary. OnAfterDeserialize rebuilds that dictionary from the serialized list, and
 * OnBeforeSerialize copies its values back out into a new list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
//魂技表
public class SoulAbilityConfigs
{
	private Dictionary<int, SoulAbilityConfig> _configs;
	[SerializeField]
	private List<SoulAbilityConfig> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, SoulAbilityConfig>(path, "ID");
	}
	
	/// <summary>
	/// 查找指定ID的SoulAbilityConfig
	/// </summary>
	/// <param name="id">SoulAbilityConfig ID</param>
	/// <returns>ID为id对应的SoulAbilityConfig的引用</returns>
	public SoulAbilityConfig GetConfigById(int id)
    {
        SoulAbilityConfig config = null;
		// On a miss, config stays null and is returned as such. Only GetConfigById warns, and only
		// when Global.DEBUG is true.
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulAbilityConfig config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的SoulAbilityConfig
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">SoulAbilityConfig ID</param>
    /// <returns>ID为id对应的SoulAbilityConfig的引用，失败返回null</returns>
    public SoulAbilityConfig FindConfigById(int id)
    {
        SoulAbilityConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有SoulAbilityConfig
    /// </summary>
    public Dictionary<int, SoulAbilityConfig> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        // A new dictionary is built each time, so entries from an earlier LoadConfig are dropped.
        // A repeated ID makes Add throw.
        _configs = new Dictionary<int, SoulAbilityConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<SoulAbilityConfig>();
        _configList.AddRange(_configs.Values);
    }
}

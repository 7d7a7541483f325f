/*
 * Indexes skill-point setting rows by ConfigId. Rows enter the dictionary through LoadConfig,
 * which reads a table file keyed on the ConfigId column, or through OnAfterDeserialize, which
 * rebuilds it from the serialized list. OnBeforeSerialize copies the dictionary's values into a
 * fresh list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
//魂技设置
public class SoulAbilitySettings
{
	private Dictionary<int, SoulAbilitySetting> _configs;
	[SerializeField]
	private List<SoulAbilitySetting> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, SoulAbilitySetting>(path, "ConfigId");
	}
	
	/// <summary>
	/// 查找指定ID的SoulAbilitySetting
	/// </summary>
	/// <param name="id">SoulAbilitySetting ID</param>
	/// <returns>ID为id对应的SoulAbilitySetting的引用</returns>
	public SoulAbilitySetting GetConfigById(int id)
    {
        SoulAbilitySetting config = null;
		// TryGetValue returns null for an unknown id. With Global.DEBUG set, the miss is also
		// logged as a warning.
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulAbilitySetting config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的SoulAbilitySetting
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">SoulAbilitySetting ID</param>
    /// <returns>ID为id对应的SoulAbilitySetting的引用，失败返回null</returns>
    public SoulAbilitySetting FindConfigById(int id)
    {
        SoulAbilitySetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有SoulAbilitySetting
    /// </summary>
    public Dictionary<int, SoulAbilitySetting> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulAbilitySetting>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // A duplicate ConfigId makes Add throw.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<SoulAbilitySetting>();
        // The list is replaced, not appended to, so it holds exactly the current dictionary
        // values.
        _configList.AddRange(_configs.Values);
    }
}

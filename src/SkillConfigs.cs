/*
 * Indexes skill rows by SkillId, using the same pairing of lookup dictionary and serialized list
 * as the other tables. It also adds GetStage, which derives a stage number from the skill ID
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
//技能数据
public class SkillConfigs
{
	private Dictionary<int, SkillConfig> _configs;
	[SerializeField]
	private List<SkillConfig> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, SkillConfig>(path, "SkillId");
	}
	
	/// <summary>
	/// 查找指定ID的SkillConfig
	/// </summary>
	/// <param name="id">SkillConfig ID</param>
	/// <returns>ID为id对应的SkillConfig的引用</returns>
	public SkillConfig GetConfigById(int id)
    {
        SkillConfig config = null;
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SkillConfig config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的SkillConfig
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">SkillConfig ID</param>
    /// <returns>ID为id对应的SkillConfig的引用，失败返回null</returns>
    public SkillConfig FindConfigById(int id)
    {
        SkillConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有SkillConfig
    /// </summary>
    public Dictionary<int, SkillConfig> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SkillConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Add throws if two list entries share a SkillId.
            _configs.Add(_configList[i].SkillId, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<SkillConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Takes the last two decimal digits of the ID, so 10203 gives 3 and 10299 gives 99. It reads
    /// no table data, so it works before loading. A negative ID gives a negative or zero result;
    /// for example, -105 gives -5.
    /// </summary>
    public int GetStage(int skillId)
    {
        return skillId % 100;
    }
}

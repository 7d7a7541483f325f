/*
 * Indexes rows by ModelID and also answers position questions from the serialized list. LoadConfig
 * and OnAfterDeserialize fill the dictionary, and OnBeforeSerialize rebuilds the list from it.
 * FirstId and IsLast read the first and last list entries, so they depend on the list's order
 * rather than on ID values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
//正义之骨表
public class SkeletonRighteousnessConfigs
{
	private Dictionary<int, SkeletonRighteousnessConfig> _configs;
	[SerializeField]
	private List<SkeletonRighteousnessConfig> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, SkeletonRighteousnessConfig>(path, "ModelID");
	}
	
	/// <summary>
	/// 查找指定ID的SkeletonRighteousnessConfig
	/// </summary>
	/// <param name="id">SkeletonRighteousnessConfig ID</param>
	/// <returns>ID为id对应的SkeletonRighteousnessConfig的引用</returns>
	public SkeletonRighteousnessConfig GetConfigById(int id)
    {
        SkeletonRighteousnessConfig config = null;
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SkeletonRighteousnessConfig config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的SkeletonRighteousnessConfig
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">SkeletonRighteousnessConfig ID</param>
    /// <returns>ID为id对应的SkeletonRighteousnessConfig的引用，失败返回null</returns>
    public SkeletonRighteousnessConfig FindConfigById(int id)
    {
        SkeletonRighteousnessConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有SkeletonRighteousnessConfig
    /// </summary>
    public Dictionary<int, SkeletonRighteousnessConfig> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SkeletonRighteousnessConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Duplicate ModelIDs make Add throw.
            _configs.Add(_configList[i].ModelID, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<SkeletonRighteousnessConfig>();
        _configList.AddRange(_configs.Values);
    }
    /// <summary>
    /// True only when id equals the ModelID of the final list entry. For example, with list IDs
    /// 101, 102, 103, IsLast(103) is true and IsLast(102) is false. An empty list throws
    /// ArgumentOutOfRangeException. After OnBeforeSerialize, the list follows the dictionary's
    /// enumeration order.
    /// </summary>
    public bool IsLast(int id)
    {
        return id == _configList[_configList.Count-1].ModelID;
    }
    /// <summary>
    /// Reads the first list entry's ModelID and throws on an empty list.
    /// </summary>
    public int FirstId
    {
        get { return _configList[0].ModelID; }
    }
}

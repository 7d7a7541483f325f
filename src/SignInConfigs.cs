/*
 * Indexes sign-in reward rows by Id. LoadConfig fills the dictionary from a table file, using the
 * Id column as the key. OnAfterDeserialize rebuilds the dictionary from the serialized list, and
 * OnBeforeSerialize refills the list from it. Lookups need LoadConfig or OnAfterDeserialize to
 * have run first, since _configs starts null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
//签到表
public class SignInConfigs
{
	private Dictionary<int, SignInConfig> _configs;
	[SerializeField]
	private List<SignInConfig> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, SignInConfig>(path, "Id");
	}
	
	/// <summary>
	/// 查找指定ID的SignInConfig
	/// </summary>
	/// <param name="id">SignInConfig ID</param>
	/// <returns>ID为id对应的SignInConfig的引用</returns>
	public SignInConfig GetConfigById(int id)
    {
        SignInConfig config = null;
		// A miss leaves config null. GetConfigById also warns when Global.DEBUG is set, while
		// FindConfigById returns null silently.
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SignInConfig config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的SignInConfig
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">SignInConfig ID</param>
    /// <returns>ID为id对应的SignInConfig的引用，失败返回null</returns>
    public SignInConfig FindConfigById(int id)
    {
        SignInConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有SignInConfig
    /// </summary>
    public Dictionary<int, SignInConfig> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SignInConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // A repeated Id makes Add throw.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<SignInConfig>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Indexes sign-in setting rows by ConfigId, pairing a lookup dictionary with a serialized list.
 * LoadConfig reads a table file keyed on the ConfigId column, and OnAfterDeserialize rebuilds the
 * dictionary from the serialized list. OnBeforeSerialize copies the dictionary values back into a
 * fresh list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
//签到-设置
public class SignInSettings
{
	private Dictionary<int, SignInSetting> _configs;
	[SerializeField]
	private List<SignInSetting> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, SignInSetting>(path, "ConfigId");
	}
	
	/// <summary>
	/// 查找指定ID的SignInSetting
	/// </summary>
	/// <param name="id">SignInSetting ID</param>
	/// <returns>ID为id对应的SignInSetting的引用</returns>
	public SignInSetting GetConfigById(int id)
    {
        SignInSetting config = null;
		// TryGetValue yields null for an unknown id, and the miss is also logged when Global.DEBUG
		// is on.
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SignInSetting config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的SignInSetting
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">SignInSetting ID</param>
    /// <returns>ID为id对应的SignInSetting的引用，失败返回null</returns>
    public SignInSetting FindConfigById(int id)
    {
        SignInSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有SignInSetting
    /// </summary>
    public Dictionary<int, SignInSetting> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SignInSetting>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Dictionary.Add throws on a duplicate ConfigId, and a null _configList throws before
            // any entry is added.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<SignInSetting>();
        _configList.AddRange(_configs.Values);
    }
}

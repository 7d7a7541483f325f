/*
 * Indexes share settings by ID and also searches them by platform name. Rows arrive either from
 * LoadConfig, which fills the dictionary from a table file keyed on the ID column, or from the
 * serialized list, which OnAfterDeserialize copies into the dictionary. OnBeforeSerialize copies
 * the other way. Lookups by ID read the dictionary, while the platform-name search reads the list,
 * so the two must be kept in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//分享配置表
[Serializable]
public class ShareConfigs
{
	private Dictionary<int, ShareConfig> _configs;
	[SerializeField]
	private List<ShareConfig> _configList;
	
	public void LoadConfig(String path)
	{
		_configs = ConfigLoader.Load<int, ShareConfig>(path, "ID");
	}
	
	/// <summary>
	/// 查找指定ID的ShareConfig
	/// </summary>
	/// <param name="id">ShareConfig ID</param>
	/// <returns>ID为id对应的ShareConfig的引用</returns>
	public ShareConfig GetConfigById(int id)
    {
        ShareConfig config = null;
		// On a miss, TryGetValue leaves config null, so an unknown ID returns null. The warning
		// below is logged only when Global.DEBUG is set.
		_configs.TryGetValue(id, out config);
		if(Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ShareConfig config for: " + id);
        }
		
		return config;
	}

    /// <summary>
    /// 查找指定ID的ShareConfig
    /// 如果没找到返回null
    /// </summary>
    /// <param name="id">ShareConfig ID</param>
    /// <returns>ID为id对应的ShareConfig的引用，失败返回null</returns>
    public ShareConfig FindConfigById(int id)
    {
        ShareConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }


    /// <summary>
    /// 所有ShareConfig
    /// </summary>
    public Dictionary<int, ShareConfig> Configs { get { return _configs; } }

    /// <summary>
    /// 反序列化后调用
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ShareConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Add throws on a repeated ID, so two list entries with the same ID stop the rebuild
            // partway.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    /// <summary>
    /// 序列化前调用
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<ShareConfig>();
        _configList.AddRange(_configs.Values);
    }
    /// <summary>
    /// 根据平台名称查找配置
    /// </summary>
    public ShareConfig GetShareConfigByPlatformName(string platformName)
    {
        // Scans the list in order and returns the first entry whose name matches exactly (ordinal,
        // case-sensitive). Every non-matching entry is logged along the way, whether or not DEBUG
        // is set.
        for (int i = 0; i < _configList.Count; ++i)
        {
            var config = _configList[i];
            if (config.PlatformName == platformName)
                return config;
            else
            {
                Debug.Log(string.Format("ShareConfig:{0}", config.PlatformName));
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find platformConfig:{0} _configList:{1}",platformName, _configList.Count));
        }
        return null;
    }
}

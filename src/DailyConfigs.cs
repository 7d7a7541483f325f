/*
 * Stores DailyConfig rows the same way as DailyActiveRewardConfigs, as a dictionary keyed by Id
 * plus a serializable list, and also exposes that list through ConfigList.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyConfigs
{
    /// <summary>
    /// 配置加载到内存时的词典形式数据
    /// </summary>		
    Dictionary<int, DailyConfig> _configs;
   
    /// <summary>
    /// 用来序列化的表格数据
    /// </summary>
    [SerializeField]
    List<DailyConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DailyConfig>(path, "Id");
        CheckData();
    }

    public DailyConfig GetConfigById(int id)
    {
        DailyConfig config = null;
        _configs.TryGetValue(id, out config);
        // A missing id yields null either way; the warning is logged only when Global.DEBUG is
        // set.
        if (config == null && Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("Failed to find DailyConfig config for: " + id);
        }
        return config;
    }

    // 当你不确定所请求的配置ID的存在性时使用
    public DailyConfig FindConfigById(int id)
    {
        DailyConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DailyConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DailyConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A duplicate Id in the list makes Add throw, leaving the dictionary only partly
            // built.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // A fresh list is built each time, so its order follows the dictionary's Values
        // enumeration rather than the loaded order.
        _configList = new List<DailyConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// 检测数据可用性
    /// </summary>
    public void CheckData()
    {
    }

    public List<DailyConfig> ConfigList
    {
        // Returns the list itself, which reflects the dictionary only after OnBeforeSerialize has
        // run.
        get { return _configList; }
    }
}

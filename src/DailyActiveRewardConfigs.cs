/*
 * Keeps DailyActiveRewardConfig rows in a dictionary keyed by Id for lookups, and in a list that
 * Unity can serialize. LoadConfig fills only the dictionary; OnBeforeSerialize copies the
 * dictionary into the list, and OnAfterDeserialize rebuilds the dictionary from the list, so the
 * two views match only after one of these calls.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyActiveRewardConfigs
{
    /// <summary>
    /// 配置加载到内存时的词典形式数据
    /// </summary>		
    Dictionary<int, DailyActiveRewardConfig> _configs;
    /// <summary>
    /// 用来序列化的表格数据
    /// </summary>
    [SerializeField]
    List<DailyActiveRewardConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DailyActiveRewardConfig>(path, "Id");
        CheckData();
    }

    public DailyActiveRewardConfig GetConfigById(int id)
    {
        DailyActiveRewardConfig config = null;
        _configs.TryGetValue(id, out config);
        // TryGetValue leaves config null on a miss, so a missing id returns null, and the warning
        // appears only when Global.DEBUG is set.
        if (config == null && Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning("Failed to find DailyActiveRewardConfig config for: " + id);
        }
        return config;
    }

    // 当你不确定所请求的配置ID的存在性时使用
    public DailyActiveRewardConfig FindConfigById(int id)
    {
        DailyActiveRewardConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DailyActiveRewardConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DailyActiveRewardConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws if two rows share an Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DailyActiveRewardConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// 检测数据可用性
    /// </summary>
    public void CheckData()
    {
    }
}

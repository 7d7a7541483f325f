/*
 * Keeps activity instance settings in a dictionary keyed by ConfigID, filled either by
 * ConfigLoader from a path or rebuilt from a serialized list for Unity editing. OnBeforeSerialize
 * copies the dictionary values into the list, and OnAfterDeserialize rebuilds the dictionary from
 * it. Both lookups return null for an unknown id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 副本活动配置集
/// </summary>
[System.Serializable]
public class ActivityInstanceSettings
{
    /// <summary>
    /// Stays null until LoadConfig or OnAfterDeserialize runs, so a lookup before either throws.
    /// </summary>
    private Dictionary<int, ActivityInstanceSetting> _configs;
    /// <summary>
    /// Mirrors the dictionary values so Unity can serialize them.
    /// </summary>
    [SerializeField]    
    private List<ActivityInstanceSetting> _configList;

    //数据正确性检查
    public void CheckData()
    {

    }

    public void LoadConfig(string path)
    {
        // Replaces any earlier map.
        _configs = ConfigLoader.Load<int, ActivityInstanceSetting>(path, "ConfigID");
        CheckData();
    }

    //any config get
    public ActivityInstanceSetting GetConfigById(int id)
    {
        ActivityInstanceSetting setting = null;
        _configs.TryGetValue(id, out setting);
        // On a miss, TryGetValue leaves setting null.
        if (setting == null)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Failed to find ActivityInstanceSetting config for: " + id);
        }
        return setting;
    }

    public ActivityInstanceSetting FindConfigById(int id)
    {
        ActivityInstanceSetting setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ActivityInstanceSetting> Configs { get { return _configs; } }

    //反序列化数据，给unity编辑
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ActivityInstanceSetting>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Dictionary.Add throws if two entries share a ConfigID.
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }
    //把数据序列化, 供unity编辑
    public void OnBeforeSerialize()
    {
        _configList = new List<ActivityInstanceSetting>();
        // Entries come out in dictionary enumeration order.
        _configList.AddRange(_configs.Values);
    }

}

/*
 * Indexes ExamSetting rows by ConfigId. LoadConfig fills the dictionary from a file,
 * OnAfterDeserialize fills it from the serialized list, and OnBeforeSerialize copies it back to
 * the list. Lookups need a fill path to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExamSettings
{
    private Dictionary<int, ExamSetting> _configs;

    [SerializeField]
    private List<ExamSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExamSetting>(path, "ConfigId");
    }

    public ExamSetting GetConfigById(int id)
    {
        ExamSetting setting = null;
        _configs.TryGetValue(id, out setting);

        if (Global.DEBUG && null == setting)
        {
            // Both lookups yield null on a miss; only this one warns, and only under Global.DEBUG.
            Debug.LogWarning("Failed to find ExamSetting config for: " + id);
        }

        return setting;
    }

    public ExamSetting FindConfigById(int id)
    {
        ExamSetting setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ExamSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExamSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigId makes Add throw ArgumentException.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExamSetting>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Indexes ExamTextConfig rows by ID. The dictionary is filled by LoadConfig from a file or by
 * OnAfterDeserialize from the serialized list, and OnBeforeSerialize copies it back into that
 * list. Any lookup before a fill path throws, since _configs is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExamTextConfigs
{
    private Dictionary<int, ExamTextConfig> _configs;

    [SerializeField]
    private List<ExamTextConfig> _configList;

    public void LoadConfig(string path)
    {
        // "ID" must match the field used as key in OnAfterDeserialize.
        _configs = ConfigLoader.Load<int, ExamTextConfig>(path, "ID");
    }

    public ExamTextConfig GetConfigById(int id)
    {
        ExamTextConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // A missing id returns null; the warning appears only here and only when Global.DEBUG is
        // set.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find ExamTextConfig config for: " + id);
        }

        return setting;
    }

    public ExamTextConfig FindConfigById(int id)
    {
        ExamTextConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ExamTextConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExamTextConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A duplicate ID makes Add throw ArgumentException.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExamTextConfig>();
        _configList.AddRange(_configs.Values);
    }
}

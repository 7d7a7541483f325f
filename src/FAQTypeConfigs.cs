/*
 * Indexes FAQTypeConfig rows by TypeID. LoadConfig fills the dictionary from a file, and
 * OnAfterDeserialize fills it from the serialized list. OnBeforeSerialize copies it back to the
 * list. Lookups need one fill path to have run, since _configs starts null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FAQTypeConfigs
{
    private Dictionary<int, FAQTypeConfig> _configs;

    [SerializeField]
    private List<FAQTypeConfig> _configList;

    public void LoadConfig(string path)
    {
        // "TypeID" must match the field OnAfterDeserialize keys on.
        _configs = ConfigLoader.Load<int, FAQTypeConfig>(path, "TypeID");
    }

    public FAQTypeConfig GetConfigById(int id)
    {
        FAQTypeConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // An unknown id returns null; only this lookup warns, and only under Global.DEBUG.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find FAQTypeConfig config for: " + id);
        }

        return setting;
    }

    public FAQTypeConfig FindConfigById(int id)
    {
        FAQTypeConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, FAQTypeConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FAQTypeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A duplicate TypeID makes Add throw ArgumentException.
            _configs.Add(_configList[i].TypeID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FAQTypeConfig>();
        _configList.AddRange(_configs.Values);
    }
}

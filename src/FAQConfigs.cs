/*
 * Indexes FAQConfig rows by FAQID and also groups them by FAQType. LoadConfig or
 * OnAfterDeserialize fills the id dictionary, and OnBeforeSerialize copies it into _configList.
 * The type grouping is built lazily from _configList, not from the dictionary, on the first
 * GetConfigyByType call. After that it is cached, so later list changes do not reach it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FAQConfigs
{
    private Dictionary<int, FAQConfig> _configs;

    [SerializeField]
    private List<FAQConfig> _configList;

    /// <summary>
    /// Null until the first GetConfigyByType call; it maps each FAQType to its entries in list
    /// order.
    /// </summary>
    private Dictionary<int, List<FAQConfig>> _typeConfigs;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, FAQConfig>(path, "FAQID");
    }

    public FAQConfig GetConfigById(int id)
    {
        FAQConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // Both lookups return null for an unknown id; only this one warns, under Global.DEBUG.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find FAQConfig config for: " + id);
        }

        return setting;
    }

    public FAQConfig FindConfigById(int id)
    {
        FAQConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, FAQConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FAQConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A duplicate FAQID makes Add throw ArgumentException.
            _configs.Add(_configList[i].FAQID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FAQConfig>();
        _configList.AddRange(_configs.Values);
    }

    public List<FAQConfig> GetConfigyByType(int typeId)
    {
        // Builds the grouping only once; _configList must already hold the entries at this point.
        if (null == _typeConfigs)
        {
            InitTypeConfigs();
        }

        List<FAQConfig> values = null;
        if (_typeConfigs.TryGetValue(typeId, out values))
        {
            // Returns the cached list itself, so changes a caller makes to it show up in later
            // calls.
            return values;
        }

        // An unknown type returns null rather than an empty list.
        if (Global.DEBUG)
        {
            Debug.LogWarning("FAQConfigs: not exist config list type id: " + typeId);
        }
        return null;
    }

    public List<FAQConfig> ConfigList
    {
        get { return _configList; }
    }

    private void InitTypeConfigs()
    {
        List<FAQConfig> values = null;
        _typeConfigs = new Dictionary<int, List<FAQConfig>>();
        for (int i = 0; i < _configList.Count; i++)
        {
            values = null;
            var config = _configList[i];
            // Entries of a type already seen join its list. Otherwise a new list starts, so
            // entries with types 2, 1, 2 give type 2 two entries, in that order.
            if (_typeConfigs.TryGetValue(config.FAQType, out values))
            {
                values.Add(config);
            }
            else
            {
                values = new List<FAQConfig>();
                values.Add(config);
                _typeConfigs.Add(config.FAQType, values);
            }
        }
    }
}

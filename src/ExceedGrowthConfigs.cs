/*
 * Indexes ExceedGrowthConfig rows by GrowthLevel. LoadConfig fills the dictionary from a file, and
 * OnAfterDeserialize fills it from the serialized list. OnBeforeSerialize copies it back into the
 * list. One fill path must run before lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ExceedGrowthConfigs
{
    private Dictionary<int, ExceedGrowthConfig> _configs;

    [SerializeField]
    private List<ExceedGrowthConfig> _configList;

    public void LoadConfig(string path)
    {
        // "GrowthLevel" must match the key field OnAfterDeserialize uses.
        _configs = ConfigLoader.Load<int, ExceedGrowthConfig>(path, "GrowthLevel");
    }

    public ExceedGrowthConfig GetConfigById(int id)
    {
        ExceedGrowthConfig setting = null;
        _configs.TryGetValue(id, out setting);

        // On a miss both lookups return null; only this one logs, under Global.DEBUG.
        if (Global.DEBUG && null == setting)
        {
            Debug.LogWarning("Failed to find ExceedGrowthConfig config for: " + id);
        }

        return setting;
    }

    public ExceedGrowthConfig FindConfigById(int id)
    {
        ExceedGrowthConfig setting = null;
        _configs.TryGetValue(id, out setting);
        return setting;
    }

    public Dictionary<int, ExceedGrowthConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExceedGrowthConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Two rows with one GrowthLevel make Add throw ArgumentException.
            _configs.Add(_configList[i].GrowthLevel, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExceedGrowthConfig>();
        _configList.AddRange(_configs.Values);
    }
}

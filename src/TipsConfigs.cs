/*
 * Keeps loading tips as a serialized list and as a dictionary keyed by Id rebuilt from it.
 * OnAfterDeserialize has to run first, because GetConfigById and Configs use the dictionary, which
 * is null until then. OnBeforeSerialize writes the dictionary's values back into the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loading tips keyed by Id.
/// </summary>
[Serializable]
public class TipsConfigs
{
    private Dictionary<int, TipsConfig> _configs;

    [SerializeField]
    private List<TipsConfig> _configList;

    public TipsConfig GetConfigById(int id)
    {
        TipsConfig config = null;
        // An id that is not present yields null. The warning appears only in Global.DEBUG builds.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find TipsConfig config for: " + id);
        }
        return config;
    }

    public Dictionary<int, TipsConfig> Configs { get { return _configs; } }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, TipsConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<TipsConfig>();
        _configList.AddRange(_configs.Values);
    }
}

/*
 * Holds CookingLive2DConfig entries keyed by their GlobalStringId. The dictionary answers lookups,
 * and the serialized list is the stored form. OnBeforeSerialize and OnAfterDeserialize copy
 * entries between the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CookingLive2DConfigs
{
    private Dictionary<int, CookingLive2DConfig> _configs;

    [SerializeField]
    private List<CookingLive2DConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CookingLive2DConfig>(path, "GlobalStringId");
    }

    /// <summary>
    /// Returns null when the id is absent, and debug builds also log a warning; FindConfigById does
    /// the same lookup silently.
    /// </summary>
    public CookingLive2DConfig GetConfigById(int id)
    {
        CookingLive2DConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingLive2DConfig config for: " + id);
        }
        return config;
    }

    public CookingLive2DConfig FindConfigById(int id)
    {
        CookingLive2DConfig config = null;
        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, CookingLive2DConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingLive2DConfig>();
        // Dictionary.Add throws on a repeated GlobalStringId, so every id in the list must be
        // unique.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].GlobalStringId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingLive2DConfig>();
        _configList.AddRange(_configs.Values);
    }
}

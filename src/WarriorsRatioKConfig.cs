/*
 * Keeps WarriorsRatioKConfig rows in a dictionary keyed by ID. Each row is a MinPoints to
 * MaxPoints band with an integer RatioK. Rows come from LoadConfig, or OnAfterDeserialize rebuilds
 * them from _configList. Nothing here checks that the bands are ordered or non-overlapping.
 * Picking the band for a given points total takes a scan of Configs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WarriorsRatioKConfig
{
    [SerializeField] private int _iD;

    [SerializeField] private int _minPoints;

    [SerializeField] private int _maxPoints;

    [SerializeField] private int _ratioK;

    public int ID
    {
        get { return _iD; }
        set { _iD = value; }
    }

    public int MinPoints
    {
        get { return _minPoints; }
        set { _minPoints = value; }
    }

    public int MaxPoints
    {
        get { return _maxPoints; }
        set { _maxPoints = value; }
    }

    public int RatioK
    {
        get { return _ratioK; }
        set { _ratioK = value; }
    }
}

[System.Serializable]
public class WarriorsRatioKConfigs
{
    /// <summary>
    /// Null until LoadConfig or OnAfterDeserialize runs, and every lookup and OnBeforeSerialize
    /// dereference it.
    /// </summary>
    private Dictionary<int, WarriorsRatioKConfig> _configs;

    [SerializeField]
    private List<WarriorsRatioKConfig> _configList;

    public WarriorsRatioKConfigs()
    {
        
    }
    
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, WarriorsRatioKConfig>(path, "ID");
    }

    public WarriorsRatioKConfig GetConfigById(int id)
    {
        WarriorsRatioKConfig config = null;

        _configs.TryGetValue(id, out config);

        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find WarriorsRatioKConfig config for: " + id);
        }
        
        return config;
    }

    public WarriorsRatioKConfig FindConfigById(int id)
    {
        WarriorsRatioKConfig config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers that add or remove entries change what
    /// GetConfigById and FindConfigById see.
    /// </summary>
    public Dictionary<int, WarriorsRatioKConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        // Any earlier contents, including those from LoadConfig, are discarded before the list is
        // replayed.
        _configs = new Dictionary<int, WarriorsRatioKConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ID throws ArgumentException.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        _configList = new List<WarriorsRatioKConfig>();

        _configList.AddRange(_configs.Values);
    }

}

/*
 * Stores WorldBossSetting rows in a dictionary keyed by ConfigID. Each row is a required level and
 * a level id. The dictionary is assigned by LoadConfig or rebuilt from _configList by
 * OnAfterDeserialize, and OnBeforeSerialize copies it back into that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WorldBossSetting
{
    [SerializeField] private int _configID;

    [SerializeField] private int _needLevel;

    [SerializeField] private int _levelId;

    public int ConfigID
    {
        get { return _configID; }
        set { _configID = value; }
    }

    public int NeedLevel
    {
        get { return _needLevel; }
        set { _needLevel = value; }
    }

    public int LevelId
    {
        get { return _levelId; }
        set { _levelId = value; }
    }
}

[System.Serializable]
public class WorldBossSettings
{
    private Dictionary<int, WorldBossSetting> _configs;

    /// <summary>
    /// Only this list is serialized; the dictionary is derived from it.
    /// </summary>
    [SerializeField]
    private List<WorldBossSetting> _configList;

    public WorldBossSettings()
    {
        
    }
    
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, WorldBossSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Logs a warning for a missing id only when Global.DEBUG is true, then returns null.
    /// </summary>
    public WorldBossSetting GetConfigById(int id)
    {
        WorldBossSetting config = null;

        _configs.TryGetValue(id, out config);

        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find WorldBossSetting config for: " + id);
        }
        
        return config;
    }

    /// <summary>
    /// Returns null silently on a miss; both lookups throw NullReferenceException if _configs was
    /// never assigned.
    /// </summary>
    public WorldBossSetting FindConfigById(int id)
    {
        WorldBossSetting config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, WorldBossSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, WorldBossSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add rejects duplicate ConfigIDs with ArgumentException.
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        _configList = new List<WorldBossSetting>();

        // A new list each call, so saving twice does not duplicate rows.
        _configList.AddRange(_configs.Values);
    }

}

/*
 * Holds UnlimitFightSetting records and an int-keyed table of them. The table is filled either by
 * LoadConfig from a path or by OnAfterDeserialize from the serialized list. Lookups read only the
 * table, so one of those two must run first. OnBeforeSerialize copies the table back into the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain serializable record; each property just reads or writes its private field, and ConfigID is
/// the key used by UnlimitFightSettings.
/// </summary>
[System.Serializable]
public class UnlimitFightSetting
{
    [SerializeField] private int _configID;

    [SerializeField] private int _needPlayerLevel;

    [SerializeField] private int _recentMessageNumber;

    [SerializeField] private int _rollTime;

    [SerializeField] private int _recentMessageTime;

    [SerializeField] private int _resetTime;

    public int ConfigID
    {
        get { return _configID; }
        set { _configID = value; }
    }

    public int NeedPlayerLevel
    {
        get { return _needPlayerLevel; }
        set { _needPlayerLevel = value; }
    }

    public int RecentMessageNumber
    {
        get { return _recentMessageNumber; }
        set { _recentMessageNumber = value; }
    }

    public int RollTime
    {
        get { return _rollTime; }
        set { _rollTime = value; }
    }

    public int RecentMessageTime
    {
        get { return _recentMessageTime; }
        set { _recentMessageTime = value; }
    }

    public int ResetTime
    {
        get { return _resetTime; }
        set { _resetTime = value; }
    }
}

[System.Serializable]
public class UnlimitFightSettings
{
    /// <summary>
    /// Not marked SerializeField, so Unity's serializer skips it; it stays null until LoadConfig or
    /// OnAfterDeserialize assigns it.
    /// </summary>
    private Dictionary<int, UnlimitFightSetting> _configs;

    [SerializeField]
    private List<UnlimitFightSetting> _configList;

    public UnlimitFightSettings()
    {
        
    }
    
    /// <summary>
    /// Replaces any table built earlier with whatever ConfigLoader returns for this path.
    /// </summary>
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, UnlimitFightSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Same lookup as FindConfigById, but a miss is logged as a warning when Global.DEBUG is true;
    /// a miss returns null either way.
    /// </summary>
    public UnlimitFightSetting GetConfigById(int id)
    {
        UnlimitFightSetting config = null;

        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find UnlimitFightSetting config for: " + id);
        }
        
        return config;
    }

    public UnlimitFightSetting FindConfigById(int id)
    {
        UnlimitFightSetting config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, UnlimitFightSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, UnlimitFightSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws ArgumentException if two list entries share a ConfigID.
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        _configList = new List<UnlimitFightSetting>();

        // List order follows the dictionary's enumeration, which is not guaranteed to match the
        // order the records were loaded in.
        _configList.AddRange(_configs.Values);
    }

}

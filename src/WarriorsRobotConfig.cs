/*
 * Keeps WarriorsRobotConfig rows in a dictionary keyed by Id. Each row holds a robot level, a
 * weapon number, a string character identifier with its rank, a power ratio and a robot count. The
 * dictionary is produced by LoadConfig or rebuilt from the serialized list by OnAfterDeserialize.
 * OnBeforeSerialize flattens it back into that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WarriorsRobotConfig
{
    [SerializeField] private int _id;

    [SerializeField] private int _robotLevel;

    [SerializeField] private int _robotWeapon;

    /// <summary>
    /// Unlike the other int fields, this identifier is a string, so it can be null or empty in
    /// data.
    /// </summary>
    [SerializeField] private string _characterID;

    [SerializeField] private int _characterRank;

    [SerializeField] private int _powerRatio;

    [SerializeField] private int _robotNumber;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int RobotLevel
    {
        get { return _robotLevel; }
        set { _robotLevel = value; }
    }

    public int RobotWeapon
    {
        get { return _robotWeapon; }
        set { _robotWeapon = value; }
    }

    public string CharacterID
    {
        get { return _characterID; }
        set { _characterID = value; }
    }

    public int CharacterRank
    {
        get { return _characterRank; }
        set { _characterRank = value; }
    }

    public int PowerRatio
    {
        get { return _powerRatio; }
        set { _powerRatio = value; }
    }

    public int RobotNumber
    {
        get { return _robotNumber; }
        set { _robotNumber = value; }
    }
}

[System.Serializable]
public class WarriorsRobotConfigs
{
    private Dictionary<int, WarriorsRobotConfig> _configs;

    [SerializeField]
    private List<WarriorsRobotConfig> _configList;

    public WarriorsRobotConfigs()
    {
        
    }
    
    public void LoadConfig(string path)
    {
        // The key name here is Id, matching this record's property casing; the other tables in
        // this set use ID or ConfigID.
        _configs = ConfigLoader.Load<int, WarriorsRobotConfig>(path, "Id");
    }

    /// <summary>
    /// Returns null for an unknown id, logging a warning only when Global.DEBUG is true; callers
    /// must null-check the result.
    /// </summary>
    public WarriorsRobotConfig GetConfigById(int id)
    {
        WarriorsRobotConfig config = null;

        _configs.TryGetValue(id, out config);

        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find WarriorsRobotConfig config for: " + id);
        }
        
        return config;
    }

    /// <summary>
    /// Same lookup with no log, for ids that may legitimately be absent.
    /// </summary>
    public WarriorsRobotConfig FindConfigById(int id)
    {
        WarriorsRobotConfig config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, WarriorsRobotConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, WarriorsRobotConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // The key comes from each row's own Id, so a repeated Id in the list throws
            // ArgumentException.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        _configList = new List<WarriorsRobotConfig>();

        // Rows in the rebuilt list appear in dictionary enumeration order, not in Id order.
        _configList.AddRange(_configs.Values);
    }

}

/*
 * Stores WarriorsFinalRewardConfig rows in a table keyed by ID. Each row ties a BattleGround and a
 * MinRank to MaxRank span to an array of RewardItem. Rows arrive through LoadConfig or are rebuilt
 * by OnAfterDeserialize from the serialized list. This class offers no lookup by rank or
 * battleground, so those need a pass over Configs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WarriorsFinalRewardConfig
{
    [SerializeField] private int _iD;

    [SerializeField] private int _battleGround;

    [SerializeField] private int _minRank;

    [SerializeField] private int _maxRank;

    /// <summary>
    /// The getter returns this array itself, not a copy, so edits to its elements change the stored
    /// config.
    /// </summary>
    [SerializeField] private RewardItem[] _rewardItem;

    public int ID
    {
        get { return _iD; }
        set { _iD = value; }
    }

    public int BattleGround
    {
        get { return _battleGround; }
        set { _battleGround = value; }
    }

    public int MinRank
    {
        get { return _minRank; }
        set { _minRank = value; }
    }

    public int MaxRank
    {
        get { return _maxRank; }
        set { _maxRank = value; }
    }

    public RewardItem[] RewardItem
    {
        get { return _rewardItem; }
        set { _rewardItem = value; }
    }
}

[System.Serializable]
public class WarriorsFinalRewardConfigs
{
    private Dictionary<int, WarriorsFinalRewardConfig> _configs;

    [SerializeField]
    private List<WarriorsFinalRewardConfig> _configList;

    public WarriorsFinalRewardConfigs()
    {
        
    }
    
    public void LoadConfig(string path)
    {
        // The key name passed is ID, matching this record's ID property rather than the ConfigID
        // used by the settings classes.
        _configs = ConfigLoader.Load<int, WarriorsFinalRewardConfig>(path, "ID");
    }

    public WarriorsFinalRewardConfig GetConfigById(int id)
    {
        WarriorsFinalRewardConfig config = null;

        _configs.TryGetValue(id, out config);

        // The warning depends on Global.DEBUG, but the null result is returned regardless.
        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find WarriorsFinalRewardConfig config for: " + id);
        }
        
        return config;
    }

    public WarriorsFinalRewardConfig FindConfigById(int id)
    {
        WarriorsFinalRewardConfig config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    public Dictionary<int, WarriorsFinalRewardConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, WarriorsFinalRewardConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Duplicate IDs throw ArgumentException partway through and leave _configs partly
            // filled.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        _configList = new List<WarriorsFinalRewardConfig>();

        // Overwrites _configList, so any list entries not present in the dictionary are lost.
        _configList.AddRange(_configs.Values);
    }

}

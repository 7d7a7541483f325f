/*
 * Holds the WarriorsSetting rows and an int-keyed table of them. Each row gathers scalar limits
 * and counts, a BattleGround array and several ItemNeed reward arrays. Callers get the table from
 * LoadConfig, or from OnAfterDeserialize rebuilding it out of _configList. Lookups by ConfigID
 * read only the table, and OnBeforeSerialize turns the table back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every property is a direct pass-through to its serialized field, with no validation or defaults.
/// </summary>
[System.Serializable]
public class WarriorsSetting
{
    [SerializeField] private int _configID;

    [SerializeField] private int _systemOpenLevel;

    [SerializeField] private int _attendMinCharactersNum;

    /// <summary>
    /// Array fields keep whatever the data gives them; a field may be null or empty, so code
    /// reading them should check length.
    /// </summary>
    [SerializeField] private BattleGround[] _battleGroundLevel;

    [SerializeField] private int _fightTimeLimit;

    [SerializeField] private int _fightCDTime;

    [SerializeField] private int _fightLogCount;

    [SerializeField] private int _fightSceneID;

    /// <summary>
    /// This field and the other ItemNeed arrays are returned by reference from their getters, so
    /// changing an element alters the shared config row.
    /// </summary>
    [SerializeField] private ItemNeed[] _normalSuccessReward;

    [SerializeField] private ItemNeed[] _normalFailReward;

    [SerializeField] private ItemNeed[] _loginReward;

    [SerializeField] private int _dailyRewardSessions;

    [SerializeField] private int _loginRewardCondition;

    [SerializeField] private int _defaultScore;

    [SerializeField] private int _fameHallWorshipNums;

    [SerializeField] private ItemNeed[] _fameHallWorshipReward;

    [SerializeField] private int _normalCountDown;

    public int ConfigID
    {
        get { return _configID; }
        set { _configID = value; }
    }

    public int SystemOpenLevel
    {
        get { return _systemOpenLevel; }
        set { _systemOpenLevel = value; }
    }

    public int AttendMinCharactersNum
    {
        get { return _attendMinCharactersNum; }
        set { _attendMinCharactersNum = value; }
    }

    /// <summary>
    /// The setter stores the caller's array without copying, so later edits to that array show up
    /// here.
    /// </summary>
    public BattleGround[] BattleGroundLevel
    {
        get { return _battleGroundLevel; }
        set { _battleGroundLevel = value; }
    }

    public int FightTimeLimit
    {
        get { return _fightTimeLimit; }
        set { _fightTimeLimit = value; }
    }

    public int FightCDTime
    {
        get { return _fightCDTime; }
        set { _fightCDTime = value; }
    }

    public int FightLogCount
    {
        get { return _fightLogCount; }
        set { _fightLogCount = value; }
    }

    public int FightSceneID
    {
        get { return _fightSceneID; }
        set { _fightSceneID = value; }
    }

    public ItemNeed[] NormalSuccessReward
    {
        get { return _normalSuccessReward; }
        set { _normalSuccessReward = value; }
    }

    public ItemNeed[] NormalFailReward
    {
        get { return _normalFailReward; }
        set { _normalFailReward = value; }
    }

    public ItemNeed[] LoginReward
    {
        get { return _loginReward; }
        set { _loginReward = value; }
    }

    public int DailyRewardSessions
    {
        get { return _dailyRewardSessions; }
        set { _dailyRewardSessions = value; }
    }

    public int LoginRewardCondition
    {
        get { return _loginRewardCondition; }
        set { _loginRewardCondition = value; }
    }

    public int DefaultScore
    {
        get { return _defaultScore; }
        set { _defaultScore = value; }
    }

    public int FameHallWorshipNums
    {
        get { return _fameHallWorshipNums; }
        set { _fameHallWorshipNums = value; }
    }

    public ItemNeed[] FameHallWorshipReward
    {
        get { return _fameHallWorshipReward; }
        set { _fameHallWorshipReward = value; }
    }

    public int NormalCountDown
    {
        get { return _normalCountDown; }
        set { _normalCountDown = value; }
    }

}

[System.Serializable]
public class WarriorsSettings
{
    /// <summary>
    /// Null until LoadConfig or OnAfterDeserialize assigns it; GetConfigById, FindConfigById and
    /// OnBeforeSerialize all dereference it without a null check.
    /// </summary>
    private Dictionary<int, WarriorsSetting> _configs;

    [SerializeField]
    private List<WarriorsSetting> _configList;

    public WarriorsSettings()
    {
        
    }
    
    public void LoadConfig(string path)
    {
        // Replaces the current table with what ConfigLoader returns for path, keyed by the
        // ConfigID property.
        _configs = ConfigLoader.Load<int, WarriorsSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Looks up by ConfigID and returns null on a miss, with a warning logged only when
    /// Global.DEBUG is true.
    /// </summary>
    public WarriorsSetting GetConfigById(int id)
    {
        WarriorsSetting config = null;

        _configs.TryGetValue(id, out config);

        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find WarriorsSetting config for: " + id);
        }
        
        return config;
    }

    public WarriorsSetting FindConfigById(int id)
    {
        WarriorsSetting config = null;

        _configs.TryGetValue(id, out config);
        
        return config;
    }

    /// <summary>
    /// Exposes the live dictionary, so any edits made through it affect later lookups.
    /// </summary>
    public Dictionary<int, WarriorsSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    // for serializion
    public void OnAfterDeserialize()
    {
        // Rebuilds from scratch, so entries loaded earlier by LoadConfig are dropped.
        _configs = new Dictionary<int, WarriorsSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigID in the list makes Add throw ArgumentException and leaves the
            // table partly built.
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    // for serializion
    public void OnBeforeSerialize()
    {
        _configList = new List<WarriorsSetting>();

        // The list gets the dictionary's values in its enumeration order, which may differ from
        // the order of loading.
        _configList.AddRange(_configs.Values);
    }

}

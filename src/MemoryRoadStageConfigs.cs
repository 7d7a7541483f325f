/*
 * Defines the memory road stage row and a table of those rows keyed by Id, with a list sorted by
 * Id that is cached after its first sort. The static helpers decode stage ids on a 100-per-layer
 * scheme, using the constants LEVEL_COUNT_PER_LAYER = 100 and GROUP_LEVEL_COUNT = 10.
 * GetMemoryRoadIdByPassTimes maps a win count onto the sorted list of the ConfigManager singleton
 * and wraps around once the count exceeds the number of stages.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MemoryRoadStageConfig
{
    [UnityEngine.SerializeField]
    private int _id;

    [UnityEngine.SerializeField]
    private int _scene;

    [UnityEngine.SerializeField]
    private int _enemyId;

    [UnityEngine.SerializeField]
    private int _levelName;

    [UnityEngine.SerializeField]
    private int _basePowerRatio;

    [UnityEngine.SerializeField]
    private int _time;

    [UnityEngine.SerializeField]
    private int _recommendFightAbility;

    [UnityEngine.SerializeField]
    private Int32 _victoryTargetTextID;

    [UnityEngine.SerializeField]
    private Int32 _isBoss;

    public int Id { get { return _id; } set { _id = value; } }

    public int Scene { get { return _scene; } set { _scene = value; } }

    public int EnemyId { get { return _enemyId; } set { _enemyId = value; } }

    public int LevelName { get { return _levelName; } set { _levelName = value; } }

    public int BasePowerRatio { get { return _basePowerRatio; } set { _basePowerRatio = value; } }

    public int Time { get { return _time; } set { _time = value; } }

    public int RecommendFightAbility { get { return _recommendFightAbility; } set { _recommendFightAbility = value; } }

    public int VictoryTargetTextID { get { return _victoryTargetTextID; } set { _victoryTargetTextID = value; } }      
    
    public int IsBoss { get { return _isBoss; } set { _isBoss = value; } }      
}

[Serializable]
public class MemoryRoadStageConfigs
{
    private Dictionary<int, MemoryRoadStageConfig> _configs;

    [UnityEngine.SerializeField]
    private List<MemoryRoadStageConfig> _configList;

    public const int LEVEL_COUNT_PER_LAYER = 100;
    public const int GROUP_LEVEL_COUNT = 10;
    /// <summary>
    /// Records that _configList has already been sorted by GetMemoryRoadStageList.
    /// </summary>
    private bool _isInit;

    public void LoadConfig(string path)
    {
        // Rows are keyed by their "Id" column.
        _configs = ConfigLoader.Load<int, MemoryRoadStageConfig>(path, "Id");
    }

    public MemoryRoadStageConfig GetConfigById(int id)
    {
        MemoryRoadStageConfig config = null;
        _configs.TryGetValue(id, out config);

        // Misses are logged only in debug builds; the caller still receives null.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MemoryRoadStageConfig config for: " + id);
        }

        return config;
    }

    public MemoryRoadStageConfig FindConfigById(int id)
    {
        MemoryRoadStageConfig config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, MemoryRoadStageConfig> Configs { get { return _configs; } }

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, MemoryRoadStageConfig>();
		for (int i=0; i<_configList.Count; ++i)
		{
			// Dictionary.Add throws when two stages share an Id.
			_configs.Add(_configList[i].Id, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<MemoryRoadStageConfig>();
		_configList.AddRange(_configs.Values);
	}

    public List<MemoryRoadStageConfig> GetMemoryRoadStageList()
    {
        if (_isInit)
        {
            return _configList;
        }

        // Sorts the serialized list in place on the first call; later calls return it as it
        // stands.
        _configList.Sort(SortConfig);
        _isInit = true;

        return _configList;
    }

    private static int SortConfig(MemoryRoadStageConfig a, MemoryRoadStageConfig b)
    {
        // Orders by ascending Id, so list index 0 is the lowest stage id.
        return a.Id < b.Id ? -1 : 1;
    }

    #region 回忆之路特殊静态函数
    /// <summary>
    /// 获取回忆之路所在的层数.
    /// </summary>
    /// <returns>The memory road group.</returns>
    /// <param name="id">Identifier.</param>
    public static int GetMemoryRoadGroup(int id)
    {
        // Integer division by 100: id 205 gives layer 2, and id 199 gives layer 1.
        return id / LEVEL_COUNT_PER_LAYER;
    }

    /// <summary>
    /// The Group是否有变化.
    /// </summary>
    /// <returns><c>true</c>, if narrow road group was changed, <c>false</c> otherwise.</returns>
    /// <param name="preId">Pre identifier.</param>
    /// <param name="curId">Current identifier.</param>
    public static bool IsGroupChanged(int preId,int curId)
    {
        var preGroup = GetMemoryRoadGroup(preId);
        var curGroup = GetMemoryRoadGroup(curId);
        // For example, preId 199 and curId 201 fall in layers 1 and 2, so the result is true.
        return preGroup != curGroup;
    }

    /// <summary>
    /// 通过胜利次数获取当前真实的关卡，胜利次数超过关卡总数时从第一个关卡重新循环.
    /// </summary>
    /// <returns>The memory road identifier by pass times.</returns>
    /// <param name="times">Times.</param>
    public static int GetMemoryRoadIdByPassTimes(int times)
    {
        if (times == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("invalid winTimes:0");
            }
            // Zero wins returns id 0 rather than a stage id.
            return 0;
        }
        var stageInfoList = Singleton<ConfigManager>.Instance.MemoryRoadStageConfig.GetMemoryRoadStageList();
        // One win maps to index 0. With 30 stages, 31 wins gives (31-1) % 30 = 0, back to the
        // first stage. A negative count gives a negative index, which throws.
        var winTimes = (times - 1) % stageInfoList.Count;
        return stageInfoList[winTimes].Id;
    }

    public static int GetMemoryRoadIndex(int id)
    {
        // Example: id 203 gives (2-1)*10 + 3 = 13, and id 105 gives 0*10 + 5 = 5. Ids in layer 1
        // start the count at 0.
        return ((id / LEVEL_COUNT_PER_LAYER) - 1) * GROUP_LEVEL_COUNT + id % LEVEL_COUNT_PER_LAYER;
    }
    #endregion
}

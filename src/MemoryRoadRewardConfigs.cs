/*
 * Indexes memory road reward rows by StageId and also provides them as a list sorted by StageId.
 * GetConfigList sorts _configList in place once and caches that state in _isInit, and
 * GetLastRewardConfig reads the final element of that sorted list. These list methods read
 * _configList, not _configs, so the list must have been filled by serialization first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MemoryRoadRewardConfigs
{
    private Dictionary<int, MemoryRoadRewardConfig> _configs;

    [UnityEngine.SerializeField]
    private List<MemoryRoadRewardConfig> _configList;

    /// <summary>
    /// Set after the first sort so that later GetConfigList calls return the list without sorting
    /// again.
    /// </summary>
    private bool _isInit;

    public void LoadConfig(string path)
    {
        // Rows are keyed by the "StageId" column.
        _configs = ConfigLoader.Load<int, MemoryRoadRewardConfig>(path, "StageId");
    }

    public MemoryRoadRewardConfig GetConfigById(int id)
    {
        MemoryRoadRewardConfig config = null;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MemoryRoadRewardConfig config for: " + id);
        }

        return config;
    }

    public MemoryRoadRewardConfig FindConfigById(int id)
    {
        MemoryRoadRewardConfig config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, MemoryRoadRewardConfig> Configs { get { return _configs; } }

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, MemoryRoadRewardConfig>();
		for (int i=0; i<_configList.Count; ++i)
		{
			_configs.Add(_configList[i].StageId, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<MemoryRoadRewardConfig>();
		_configList.AddRange(_configs.Values);
	}

    public List<MemoryRoadRewardConfig> GetConfigList()
    {
        if (_isInit)
        {
            return _configList;
        }

        _isInit = true;
        // The sort happens in place and only once. Items added to _configList after this point
        // stay unsorted.
        _configList.Sort(SortConfig);

        return _configList;
    }

    private static int SortConfig(MemoryRoadRewardConfig a, MemoryRoadRewardConfig b)
    {
        // Orders stages by ascending StageId; for example stages 3, 1, 2 come out as 1, 2, 3.
        return a.StageId < b.StageId ? -1 : 1;
    }

    public MemoryRoadRewardConfig GetLastRewardConfig()
    {
        List<MemoryRoadRewardConfig> configList = GetConfigList();

        // Returns the row with the highest StageId. An empty list makes index -1, which throws.
        return configList[configList.Count - 1];
    }
}

/*
 * Keeps every ActivityInstanceConfig keyed by Id. LoadConfig builds the dictionary through
 * ConfigLoader using the Id column. OnAfterDeserialize and OnBeforeSerialize convert between that
 * dictionary and the serialized list. One of them must run before any lookup, because _configs
 * starts null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ActivityInstanceConfigs
{
	private Dictionary<int, ActivityInstanceConfig> _configs;

    [SerializeField]
    private List<ActivityInstanceConfig> _configList;

    public void CheckData()
    {
       
    }

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, ActivityInstanceConfig>(path, "Id");

        CheckData();
    }

    /// <summary>
    /// Returns null for an unknown id, logging a warning only when Global.DEBUG is set.
    /// FindConfigById does the same lookup without logging.
    /// </summary>
    public ActivityInstanceConfig GetConfigById(int id)
    {
        ActivityInstanceConfig config = null;
        _configs.TryGetValue(id, out config);

        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find ActivityInstanceConfig config for: " + id);
        }

        return config;
    }

    public ActivityInstanceConfig FindConfigById(int id)
    {
        ActivityInstanceConfig config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, ActivityInstanceConfig> Configs { get { return _configs; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ActivityInstanceConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Add throws if two entries share an Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ActivityInstanceConfig>();
        _configList.AddRange(_configs.Values);
    }
}

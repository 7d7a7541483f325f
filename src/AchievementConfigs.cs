/*
 * Keeps every AchievementConfig keyed by Id, plus a reverse map from a prerequisite achievement id
 * to the achievement that needs it. LoadConfig fills the keyed dictionary through ConfigLoader.
 * OnAfterDeserialize rebuilds that dictionary from the serialized list, and OnBeforeSerialize
 * writes it back. InitNeedAchievementDic reads _configList, so the list must be filled before the
 * call, and GetAchcievementIDNeedTheID works only after InitNeedAchievementDic has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AchievementConfigs
{
	/// <summary>
	/// Maps a NeedAchievement id to the Id of the config that requires it. Only one dependant per
	/// prerequisite can be stored.
	/// </summary>
	private Dictionary<int, int> _needAchievementDic;
	private Dictionary<int, AchievementConfig> _configs;

    [SerializeField]
    private List<AchievementConfig> _configList;

    public void CheckData()
    {
       
    }

	public void InitNeedAchievementDic()
	{
		_needAchievementDic = new Dictionary<int, int>();
		AchievementConfig config = null;
		for(int i = 0; i < _configList.Count; i++)
		{
			config = _configList[i];
			if(config.NeedAchievement!= 0)
			{
				// Dictionary.Add throws if two configs name the same prerequisite.
				_needAchievementDic.Add(config.NeedAchievement,config.Id);
			}
		}
	}

	public int GetAchcievementIDNeedTheID(int id)
	{
		if(_needAchievementDic.ContainsKey(id))
		{
			return _needAchievementDic[id];
		}
		// -1 means no achievement requires the given id.
		return -1;
	}

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, AchievementConfig>(path, "Id");

        CheckData();
    }

    /// <summary>
    /// Same lookup as FindConfigById, but it logs a warning when Global.DEBUG is set and the id is
    /// missing. Both return null in that case.
    /// </summary>
    public AchievementConfig GetConfigById(int id)
    {
        AchievementConfig config = null;
        _configs.TryGetValue(id, out config);

        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find AchievementConfig config for: " + id);
        }

        return config;
    }

    public AchievementConfig FindConfigById(int id)
    {
        AchievementConfig config = null;
        _configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, AchievementConfig> Configs { get { return _configs; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AchievementConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Add throws on a duplicate Id in the list.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AchievementConfig>();
        _configList.AddRange(_configs.Values);
    }
}

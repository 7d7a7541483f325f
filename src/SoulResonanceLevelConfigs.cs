using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 灵魂共鸣，魂珠升级所需配置 The soul resonance level config.
/// </summary>
[Serializable]
public class SoulResonanceLevelConfigs
{
    private Dictionary<int, SoulResonanceLevelConfig> _configs;

    [SerializeField]
    private List<SoulResonanceLevelConfig> _configList;

    public SoulResonanceLevelConfig GetConfigById(int id)
    {
        SoulResonanceLevelConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceLevelConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup without the warning, for ids that may be absent.
    /// </summary>
    public SoulResonanceLevelConfig FindConfigById(int id)
    {
        SoulResonanceLevelConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
        // Each item maps to the skills whose upgrade needs it, each skill once.
        _needItemsToSoulResonanceDic = new Dictionary<int, List<int>>();
        for (int i = 0; i < _configList.Count; i++)
        {
            int skillId = _configList[i].Id / 100;
            ItemNeed[] items = _configList[i].BreachItem;
            for (int j = 0; j < items.Length; j++)
            {
                List<int> skills;
                if (!_needItemsToSoulResonanceDic.TryGetValue(items[j].id, out skills))
                {
                    skills = new List<int>();
                    _needItemsToSoulResonanceDic.Add(items[j].id, skills);
                }
                if (!skills.Contains(skillId))
                {
                    skills.Add(skillId);
                }
            }
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceLevelConfig>();
        _configList.AddRange(_configs.Values);
    }

    private Dictionary<int, List<int>> _needItemsToSoulResonanceDic;
    /// <summary>
    /// Item id to the soul resonance skills that need it to level up.
    /// </summary>
    public Dictionary<int, List<int>> NeedItemsToSoulResonanceDic { get { return _needItemsToSoulResonanceDic; } }

    public static int GetSoulResonanceLevelId(int soulResonanceId, int level)
    {
        return soulResonanceId * 100 + level;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character stage table keyed by CharacterRankupConfig.GetConfigId.
/// </summary>
[Serializable]
public class CharacterRankupConfigs
{
    private Dictionary<int, CharacterRankupConfig> _configs;

    [SerializeField]
    private List<CharacterRankupConfig> _configList;

    public CharacterRankupConfig GetConfigById(int id)
    {
        CharacterRankupConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CharacterRankupConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup without the warning, for ids that may be absent.
    /// </summary>
    public CharacterRankupConfig FindConfigById(int id)
    {
        CharacterRankupConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CharacterRankupConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CharacterRankupConfig>();
        _configList.AddRange(_configs.Values);
    }
}

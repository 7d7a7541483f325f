using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of SoulTrialSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class SoulTrialSettings
{
    private Dictionary<int, SoulTrialSetting> _configs;

    [SerializeField]
    private List<SoulTrialSetting> _configList;

    public SoulTrialSetting GetConfigById(int id)
    {
        SoulTrialSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find SoulTrialSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulTrialSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulTrialSetting>();
        _configList.AddRange(_configs.Values);
    }
}

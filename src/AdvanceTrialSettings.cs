using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table of AdvanceTrialSetting rows. Keyed by ConfigID; the game reads the row with id 1.
/// </summary>
[Serializable]
public class AdvanceTrialSettings
{
    private Dictionary<int, AdvanceTrialSetting> _configs;

    [SerializeField]
    private List<AdvanceTrialSetting> _configList;

    public AdvanceTrialSetting GetConfigById(int id)
    {
        AdvanceTrialSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AdvanceTrialSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate ConfigID throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AdvanceTrialSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AdvanceTrialSetting>();
        _configList.AddRange(_configs.Values);
    }
}

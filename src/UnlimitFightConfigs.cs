/*
 * Keeps challenge-instance configs as a serialized list and as a dictionary keyed by Id.
 * OnAfterDeserialize must run before GetConfigById, which reads the dictionary, and
 * OnBeforeSerialize copies the dictionary's values back into the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挑战副本 The unlimit fight config.
/// </summary>
[Serializable]
public class UnlimitFightConfigs
{
    private Dictionary<int, UnlimitFightConfig> _configs;

    [SerializeField]
    private List<UnlimitFightConfig> _configList;

    public UnlimitFightConfig GetConfigById(int id)
    {
        UnlimitFightConfig config = null;
        // An unknown id returns null. It is reported only when Global.DEBUG is set, so release
        // callers have to check for null themselves.
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find UnlimitFightConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, UnlimitFightConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<UnlimitFightConfig>();
        _configList.AddRange(_configs.Values);
    }
}

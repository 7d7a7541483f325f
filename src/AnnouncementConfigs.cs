/*
 * Keeps announcement rows in a serialized list and a lookup dictionary built from it.
 * OnAfterDeserialize must run before GetConfigById, which otherwise hits a null dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// System announcements keyed by Id.
/// </summary>
[Serializable]
public class AnnouncementConfigs
{
    private Dictionary<int, AnnouncementConfig> _configs;

    [SerializeField]
    private List<AnnouncementConfig> _configList;

    public AnnouncementConfig GetConfigById(int id)
    {
        // Returns null for an unknown id; the warning is logged only when Global.DEBUG is set.
        AnnouncementConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AnnouncementConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Rebuilds the lookup from the serialized list; a duplicate Id throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AnnouncementConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    /// <summary>
    /// Rebuilds the list from the dictionary's values, so rows added only to the old list are lost
    /// and the order follows the dictionary.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<AnnouncementConfig>();
        _configList.AddRange(_configs.Values);
    }
}

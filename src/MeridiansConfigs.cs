/*
 * Keeps the meridian tier rows in a dictionary keyed by Id, loads them through ConfigLoader and
 * checks them right after loading. Lookups need the dictionary filled first by LoadConfig or
 * OnAfterDeserialize. The serialized list is a copy that the two serialization methods keep in
 * step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MeridiansConfigs
{
    private Dictionary<int, MeridiansConfig> _configs;
    [SerializeField]
    List<MeridiansConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MeridiansConfig>(path, "Id");
        CheckData();
    }

    public MeridiansConfig GetConfigById(int id)
    {
        MeridiansConfig config = null;
        _configs.TryGetValue(id, out config);
        if (config == null && Global.DEBUG) Debug.LogWarning("Failed to find MeridiansConfig config for: " + id);
        return config;
    }

    public MeridiansConfig FindConfigById(int id)
    {
        MeridiansConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, MeridiansConfig> Configs { get { return _configs; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MeridiansConfig>();
        for (int i = 0; i < _configList.Count; ++i)
        {
            // Dictionary.Add throws if two rows in the list share an Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MeridiansConfig>();
        _configList.AddRange(_configs.Values);
    }

    public void CheckData()
    {
        if (_configs == null || _configs.Count == 0)
        {
            Debug.LogError("MeridiansConfigs configs data is null");
            return;
        }

        CharacterAttributesMin preAttri = null;

        // Dictionary enumeration order is not guaranteed to follow the keys, so each row is
        // compared with whichever entry came before it.
        foreach (var pair in _configs)
        {
            if (preAttri != null)
            {
                // Sub runs on a new copy of the six checked fields, so the stored Addattribute is
                // left untouched.
                CharacterAttributesMin delta = new CharacterAttributesMin();
                delta.atk = pair.Value.Addattribute.atk;
                delta.def = pair.Value.Addattribute.def;
                delta.crit = pair.Value.Addattribute.crit;
                delta.hp = pair.Value.Addattribute.hp;
                delta.mp = pair.Value.Addattribute.mp;
                delta.sta = pair.Value.Addattribute.sta;
                delta.Sub(preAttri);
                // The first row with any negative field logs its key and ends the check, and later
                // rows are skipped.
                if (delta.atk < 0f || delta.crit < 0f || delta.def < 0f || delta.hp < 0f || delta.mp < 0f || delta.sta < 0f)
                {
                    Debug.LogErrorFormat("MeridiansConfigs attri less than 0 ID:{0}", pair.Key);
                    break;
                }
            }
            preAttri = pair.Value.Addattribute;
        }
    }
}

/*
 * Keeps every MonsterConfig keyed by Id, loads the table through ConfigLoader and offers lookups
 * by id. The dictionary is not serialized: OnBeforeSerialize copies it into the serialized list,
 * and OnAfterDeserialize rebuilds it from that list. LoadConfig or OnAfterDeserialize must run
 * before any lookup, or the null dictionary throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class MonsterConfigs
{
    private Dictionary<int, MonsterConfig> _configs;
    [SerializeField]
    private List<MonsterConfig> _configList;

    public void LoadConfig(string path)
    {
        this._configs = ConfigLoader.Load<int, MonsterConfig>(path, "Id");
    }

    public MonsterConfig GetConfigById(int id)
    {
        MonsterConfig config = null;
        // TryGetValue leaves config null when the id is absent, so a miss returns null. The
        // warning below is logged only when Global.DEBUG is set.
        this._configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MonsterConfig config for: " + id);
        }

        return config;
    }

    /// <summary>
    /// Same lookup as GetConfigById, but it returns null on a miss without logging.
    /// </summary>
    public MonsterConfig FindConfigById(int id)
    {
        MonsterConfig config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, MonsterConfig> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, MonsterConfig>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated Id, so the serialized list must hold unique ids.
            // A null _configList also throws here.
            this._configs.Add(this._configList[i].Id, this._configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        this._configList = new List<MonsterConfig>();
        this._configList.AddRange(this._configs.Values);
    }
}

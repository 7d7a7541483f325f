/*
 * Indexes RankingAward tiers by ID, loaded through ConfigLoader or rebuilt from the serialized
 * list. ConfigList also exposes that serialized list so callers can walk the tiers in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class RankingAwards
{
    private Dictionary<int, RankingAward> _configs;
    [SerializeField]
    private List<RankingAward> _configList;

    public void LoadConfig(string path)
    {
        this._configs = ConfigLoader.Load<int, RankingAward>(path, "ID");
    }

    public RankingAward GetConfigById(int id)
    {
        RankingAward config = null;
        this._configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find RankingAward config for: " + id);
        }

        return config;
    }

    public RankingAward FindConfigById(int id)
    {
        RankingAward config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, RankingAward> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, RankingAward>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            this._configs.Add(this._configList[i].ID, this._configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        this._configList = new List<RankingAward>();
        this._configList.AddRange(this._configs.Values);
    }


    /// <summary>
    /// Returns the list itself. LoadConfig leaves it untouched, so after LoadConfig alone it holds
    /// only what was deserialized or last copied by OnBeforeSerialize.
    /// </summary>
    public List<RankingAward> ConfigList
    {
        get { return this._configList; }
    }
}

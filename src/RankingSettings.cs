/*
 * Indexes RankingSetting rows by ConfigID, loaded through ConfigLoader or rebuilt from the
 * serialized list in OnAfterDeserialize. GetConfigById logs a warning on a miss when Global.DEBUG
 * is set, while FindConfigById returns null silently. OnBeforeSerialize copies the dictionary back
 * into the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class RankingSettings
{
    private Dictionary<int, RankingSetting> _configs;
    [SerializeField]
    private List<RankingSetting> _configList;

    public void LoadConfig(string path)
    {
        this._configs = ConfigLoader.Load<int, RankingSetting>(path, "ConfigID");
    }

    public RankingSetting GetConfigById(int id)
    {
        RankingSetting config = null;
        this._configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find RankingSetting config for: " + id);
        }

        return config;
    }

    public RankingSetting FindConfigById(int id)
    {
        RankingSetting config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, RankingSetting> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, RankingSetting>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            // Rebuilding starts from a new dictionary, so rows from an earlier LoadConfig are
            // replaced, not merged.
            this._configs.Add(this._configList[i].ConfigID, this._configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        this._configList = new List<RankingSetting>();
        this._configList.AddRange(this._configs.Values);
    }
}

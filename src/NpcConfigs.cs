/*
 * Indexes NpcConfig rows by Id, either after loading them through ConfigLoader or by rebuilding
 * them from the serialized list in OnAfterDeserialize. GetConfigById and FindConfigById both
 * return null for an unknown id. Only GetConfigById logs a warning, and only when Global.DEBUG is
 * set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class NpcConfigs
{
    private Dictionary<int, NpcConfig> _configs;
    [SerializeField]
    private List<NpcConfig> _configList;

    public void LoadConfig(string path)
    {
        this._configs = ConfigLoader.Load<int, NpcConfig>(path, "Id");
    }

    public NpcConfig GetConfigById(int id)
    {
        NpcConfig config = null;
        this._configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find NpcConfig config for: " + id);
        }

        return config;
    }

    public NpcConfig FindConfigById(int id)
    {
        NpcConfig config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, NpcConfig> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, NpcConfig>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            // A repeated Id makes Dictionary.Add throw, which leaves the new dictionary partly
            // filled.
            this._configs.Add(this._configList[i].Id, this._configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        this._configList = new List<NpcConfig>();
        this._configList.AddRange(this._configs.Values);
    }
}

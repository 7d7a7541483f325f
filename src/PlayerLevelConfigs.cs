/*
 * Indexes PlayerLevelConfig rows by PlayerLv, so lookups take a level number rather than a
 * separate id. Loading goes through ConfigLoader, while OnAfterDeserialize and OnBeforeSerialize
 * move the same rows between the dictionary and the serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class PlayerLevelConfigs
{
    private Dictionary<int, PlayerLevelConfig> _configs;
    [SerializeField]
    private List<PlayerLevelConfig> _configList;

    public void LoadConfig(string path)
    {
        this._configs = ConfigLoader.Load<int, PlayerLevelConfig>(path, "PlayerLv");
    }

    /// <summary>
    /// A level with no row, such as one past the highest configured level, returns null. Callers
    /// must check for null before reading Exp or MaxEnergy.
    /// </summary>
    public PlayerLevelConfig GetConfigById(int id)
    {
        PlayerLevelConfig config = null;
        this._configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find PlayerLevelConfig config for: " + id);
        }

        return config;
    }

    public PlayerLevelConfig FindConfigById(int id)
    {
        PlayerLevelConfig config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, PlayerLevelConfig> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, PlayerLevelConfig>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            this._configs.Add(this._configList[i].PlayerLv, this._configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Builds a fresh list on each call, so rows removed from the dictionary vanish from it.
        // The list follows dictionary enumeration order, which is not guaranteed to be level
        // order.
        this._configList = new List<PlayerLevelConfig>();
        this._configList.AddRange(this._configs.Values);
    }
}

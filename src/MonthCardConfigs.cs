/*
 * Indexes MonthCardConfig rows by MonthlyCardTaskID after loading them through ConfigLoader, and
 * adds a second, linear lookup by mission id over the serialized list. OnAfterDeserialize rebuilds
 * the dictionary from the list, and OnBeforeSerialize copies it back into the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class MonthCardConfigs
{
    private Dictionary<int, MonthCardConfig> _configs;
    [SerializeField]
    private List<MonthCardConfig> _configList;
    public void LoadConfig(string path)
    {
        // The string "MonthlyCardTaskID" names the same property that OnAfterDeserialize uses as
        // its key.
        this._configs = ConfigLoader.Load<int, MonthCardConfig>(path, "MonthlyCardTaskID");
    }

    public MonthCardConfig GetConfigById(int id)
    {
        MonthCardConfig config = null;
        this._configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MonthCardConfig config for: " + id);
        }

        return config;
    }

    public MonthCardConfig FindConfigById(int id)
    {
        MonthCardConfig config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, MonthCardConfig> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, MonthCardConfig>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            this._configs.Add(this._configList[i].MonthlyCardTaskID, this._configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        this._configList = new List<MonthCardConfig>();
        this._configList.AddRange(this._configs.Values);
    }


    /// <summary>
    /// Exposes the list itself, not a copy. LoadConfig does not fill it, so it reflects only
    /// deserialized data or the last OnBeforeSerialize.
    /// </summary>
    public List<MonthCardConfig> ConfigList
    {
        get { return this._configList; }
    }

    /// <summary>
    /// Scans _configList in order and returns the first row whose MissionID equals id, or null if
    /// none does. Rows loaded only by LoadConfig are not seen here until OnBeforeSerialize copies
    /// them into the list.
    /// </summary>
    public MonthCardConfig GetConfigByMissionId(int id)
    {
        for (int i = 0; i < this._configList.Count; i++)
        {
            MonthCardConfig config = this._configList[i];
            if (config.MissionID == id)
            {
                return config;
            }
        }

        return null;
    }
}

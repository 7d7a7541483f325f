/*
 * Indexes PrivilegeTypeConfig rows by PrivilegeID. The dictionary is filled either by
 * ConfigLoader.Load or by OnAfterDeserialize from the serialized list, and OnBeforeSerialize
 * copies it back into that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class PrivilegeTypeConfigs
{
    private Dictionary<int, PrivilegeTypeConfig> _configs;
    [SerializeField]
    private List<PrivilegeTypeConfig> _configList;

    public void LoadConfig(string path)
    {
        this._configs = ConfigLoader.Load<int, PrivilegeTypeConfig>(path, "PrivilegeID");
    }

    public PrivilegeTypeConfig GetConfigById(int id)
    {
        PrivilegeTypeConfig config = null;
        this._configs.TryGetValue(id, out config);

        // The null check comes before Global.DEBUG here, but the result matches the other tables:
        // a warning is logged only for a miss while Global.DEBUG is set.
        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find PrivilegeTypeConfig config for: " + id);
        }

        return config;
    }

    public PrivilegeTypeConfig FindConfigById(int id)
    {
        PrivilegeTypeConfig config = null;
        this._configs.TryGetValue(id, out config);

        return config;
    }

    public Dictionary<int, PrivilegeTypeConfig> Configs
    {
        get { return this._configs; }
    }

    public void OnAfterDeserialize()
    {
        this._configs = new Dictionary<int, PrivilegeTypeConfig>();

        for (int i = 0; i < this._configList.Count; i++)
        {
            this._configs.Add(this._configList[i].PrivilegeID, this._configList[i]);
        }
    }

    /// <summary>
    /// Throws if _configs is still null, that is, when neither LoadConfig nor OnAfterDeserialize
    /// has run.
    /// </summary>
    public void OnBeforeSerialize()
    {
        this._configList = new List<PrivilegeTypeConfig>();
        this._configList.AddRange(this._configs.Values);
    }
}

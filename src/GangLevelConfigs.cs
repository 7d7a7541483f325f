/*
 * Holds gang-level config entries in a dictionary keyed by their GangLevel value. LoadConfig fills
 * it through ConfigLoader, OnAfterDeserialize rebuilds it from the serialized list, and
 * OnBeforeSerialize copies it back into that list. One of the two fill paths must run before any
 * lookup, because _configs starts out null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GangLevelConfigs
{
    private Dictionary<int, GangLevelConfig> _configs;

		[SerializeField]
	private List<GangLevelConfig> _configList;
    public GangLevelConfigs ()
    {
    }

    public void LoadConfig (string path)
    {
        _configs = ConfigLoader.Load<int, GangLevelConfig> (path, "GangLevel");
    }

    /// <summary>
    /// Returns null for an unknown id, logging a warning only when Global.DEBUG is set;
    /// FindConfigById does the same lookup without the warning.
    /// </summary>
    public GangLevelConfig GetConfigById (int id)
    {
        GangLevelConfig result = null;
        _configs.TryGetValue (id, out result);
        if (Global.DEBUG && result == null) {
            Debug.LogWarning ("Failed to find GangLevelConfig config for: " + id);
        }
        return result;
    }

    public GangLevelConfig FindConfigById (int id)
    {
        GangLevelConfig result = null;
        _configs.TryGetValue (id, out result);
        return result;
    }

    public Dictionary<int, GangLevelConfig> Configs {
        get { return _configs;}
    }

    public void OnAfterDeserialize ()
    {
        _configs = new Dictionary<int, GangLevelConfig>();
        for (int i = 0; i < _configList.Count; ++i) {
            _configs.Add (_configList[i].GangLevel, _configList[i]);
        }
    }

    public void OnBeforeSerialize ()
    {
        _configList = new List<GangLevelConfig>();
        _configList.AddRange (_configs.Values);
    }


    /// <summary>
    /// Returns the serialized list as it stands, so after LoadConfig alone it does not reflect the
    /// dictionary until OnBeforeSerialize runs.
    /// </summary>
    public List<GangLevelConfig> GetConfigList () {
        return _configList;
    }
}

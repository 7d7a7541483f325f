/*
 * Defines stamina-recovery rows and a table that indexes them by ID. Each row has an int ID, a
 * time pair parsed from text by ConfigLoader, and a power amount. LoadConfig builds the dictionary
 * keyed on the ConfigID column. OnBeforeSerialize and OnAfterDeserialize copy between that
 * dictionary and the serialized list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// title="体力恢复"
[Serializable]
public class StaminaConfig
{
  [SerializeField]
  private int _configID;
  [SerializeField]
  private IdPair _time;
  [SerializeField]
  private int _receivePower;
  public int ConfigID { get { return _configID; } set { _configID = value; } }
  public IdPair Time { get { return _time; } set { _time = value; } }
  public int ReceivePower { get { return _receivePower; } set { _receivePower = value; } }
  public void ParseTime(string text) { _time = ConfigLoader.ParseStruct<IdPair>(text); }
}

[Serializable]
public class StaminaConfigs
{
  private Dictionary<int, StaminaConfig> _configs;
  [SerializeField]
  private List<StaminaConfig> _configList;
  public void LoadConfig(string path)
  {
    _configs = ConfigLoader.Load<int, StaminaConfig>(path, "ConfigID");
    CheckData();
  }

  public StaminaConfig GetConfigById(int id)
  {
    StaminaConfig config = null;
    // A missing id leaves config null, so null is returned; the warning is logged only when
    // Global.DEBUG is on.
    _configs.TryGetValue(id, out config);
    if (config == null&& Global.DEBUG)
      Debug.LogWarning("Failed to find StaminaConfig config for: " + id );
    return config;
  }

  public StaminaConfig FindConfigById(int id)
  {
    StaminaConfig config = null;
    _configs.TryGetValue(id, out config);
    return config;
  }

  public Dictionary<int, StaminaConfig> Configs { get { return _configs; } }

  public void OnAfterDeserialize()
  {
    _configs = new Dictionary<int, StaminaConfig>();
    for (int i = 0; i < _configList.Count; ++i)
      _configs.Add(_configList[i].ConfigID, _configList[i]);
  }

  public void OnBeforeSerialize()
  {
    _configList = new List<StaminaConfig>();
    _configList.AddRange(_configs.Values);
  }

  public void CheckData()
  {
    return;
  }

}

/*
 * Defines stamina-system settings rows, each with an int ID, a required player level and a digest
 * cost, plus a table indexed by ID that is built like the stamina-recovery table. FindConfigById
 * returns null quietly on a miss, while GetConfigById also warns under Global.DEBUG.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//title="体力系统设置"
[Serializable]
public class StaminaSetting
{
  [SerializeField]
  private int _configID;
  [SerializeField]
  private int _needPlayerLevel;
  [SerializeField]
  private int _digestCost;
  public int ConfigID { get { return _configID; } set { _configID = value; } }
  // 开启体力系统所需的玩家等级
  public int NeedPlayerLevel { get { return _needPlayerLevel; } set { _needPlayerLevel = value; } }
  public int DigestCost { get { return _digestCost; } set { _digestCost = value; } }
}

[Serializable]
public class StaminaSettings
{
  private Dictionary<int, StaminaSetting> _configs;
  [SerializeField]
  private List<StaminaSetting> _configList;
  public void LoadConfig(string path)
  {
    _configs = ConfigLoader.Load<int, StaminaSetting>(path, "ConfigID");
    CheckData();
  }

  public StaminaSetting GetConfigById(int id)
  {
    StaminaSetting config = null;
    _configs.TryGetValue(id, out config);
    if (config == null&& Global.DEBUG)
      Debug.LogWarning("Failed to find StaminaSetting config for: " + id );
    return config;
  }

  public StaminaSetting FindConfigById(int id)
  {
    StaminaSetting config = null;
    _configs.TryGetValue(id, out config);
    return config;
  }

  public Dictionary<int, StaminaSetting> Configs { get { return _configs; } }

  public void OnAfterDeserialize()
  {
    _configs = new Dictionary<int, StaminaSetting>();
    // Rebuilds the lookup from the serialized list; a duplicate ConfigID makes Add throw, and an
    // unset list throws on Count.
    for (int i = 0; i < _configList.Count; ++i)
      _configs.Add(_configList[i].ConfigID, _configList[i]);
  }

  public void OnBeforeSerialize()
  {
    _configList = new List<StaminaSetting>();
    // Values come out in dictionary enumeration order, which need not match the order the rows
    // were loaded in.
    _configList.AddRange(_configs.Values);
  }

  public void CheckData()
  {
    return;
  }

}

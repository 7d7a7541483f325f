/*
 * A read-only store settings row filled by Unity serialization, exposing a config id and a
 * required level.
 */
using System;
using UnityEngine;

/// <summary>
/// Store rules row.
/// </summary>
[Serializable]
public class StoreSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _needLevel;

    public int ConfigID { get { return _configID; } }
    public int NeedLevel { get { return _needLevel; } }
}

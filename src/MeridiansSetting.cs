/*
 * Serializable settings row holding a config id, a required level and a maximum stage, exposed
 * through unchecked get/set properties.
 */
using UnityEngine;
using System;


[Serializable]
public class MeridiansSetting
{
    [SerializeField]
    int _configID;
    [SerializeField]
    int _needLevel;
    [SerializeField]
    int _maxStage;

    public int ConfigID { get { return _configID; } set { _configID = value; } }
    public int NeedLevel { get { return _needLevel; } set { _needLevel = value; } }
    public int MaxStage { get { return _maxStage; } set { _maxStage = value; } }


}

/*
 * Serializable record pairing a ConfigID with a required player level, each exposed through a
 * plain get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class DailySetting
{
    [SerializeField]
    private int _configID;


    [SerializeField]
    private int _needPlayerLevel;


    public int ConfigID
    {
        get
        {
            return _configID;
        }

        set
        {
            _configID = value;
        }
    }

    public int NeedPlayerLevel
    {
        get
        {
            return _needPlayerLevel;
        }

        set
        {
            _needPlayerLevel = value;
        }
    }
}

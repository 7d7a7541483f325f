/*
 * Serializable record pairing a ConfigId with the player level it requires, both exposed through
 * plain get/set properties with no checks.
 */
using System;
using UnityEngine;

[Serializable]
public class DiscoverySetting
{
    [SerializeField]
    private int _configId;


    [SerializeField]
    private int _needPlayerLevel;


    public int ConfigId
    {
        get
        {
            return _configId;
        }

        set
        {
            _configId = value;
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

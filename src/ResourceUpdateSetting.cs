/*
 * Serializable record of a config id and an array of player levels, which ParsePlayerLevel fills
 * by passing text to ConfigLoader.Split with a semicolon separator.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ResourceUpdateSetting
{
    [SerializeField]
    private int _configID;

    [SerializeField]
    private int[] _playerLevel;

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

    public int[] PlayerLevel
    {
        get
        {
            return _playerLevel;
        }
        set
        {
            _playerLevel = value;
        }
    }


    public void ParsePlayerLevel(string text)
    {
        _playerLevel = ConfigLoader.Split(text, ';');
    }

}

/*
 * Serializable record for one discovery level: its DiscoveryId key, a name value, time, soul and
 * item values, treasure chance fields, a chance-max attack value and a treasure box id. Each sits
 * behind a plain get/set property with no validation or derived values.
 */
using System;
using UnityEngine;

[Serializable]
public class DiscoveryConfig
{
    [SerializeField]
    private int _discoveryId;


    [SerializeField]
    private int _name;


    [SerializeField]
    private int _time;


    [SerializeField]
    private int _soul;


    [SerializeField]
    private int _item;


    /// <summary>
    /// TresureChance and TresureChanceMax are independent ints, and nothing here keeps the first at
    /// or below the second.
    /// </summary>
    [SerializeField]
    private int _tresureChance;


    [SerializeField]
    private int _tresureChanceMax;


    [SerializeField]
    private int _chanceMaxAttack;


    [SerializeField]
    private int _treasureBox;


    /// <summary>
    /// DiscoveryId is both the dictionary key in DiscoveryConfigs and the value IsLastLevel
    /// compares against the last list row.
    /// </summary>
    public int DiscoveryId
    {
        get
        {
            return _discoveryId;
        }

        set
        {
            _discoveryId = value;
        }
    }

    /// <summary>
    /// Name is stored as an int, not text.
    /// </summary>
    public int Name
    {
        get
        {
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    public int Time
    {
        get
        {
            return _time;
        }

        set
        {
            _time = value;
        }
    }

    public int Soul
    {
        get
        {
            return _soul;
        }

        set
        {
            _soul = value;
        }
    }

    public int Item
    {
        get
        {
            return _item;
        }

        set
        {
            _item = value;
        }
    }

    public int TresureChance
    {
        get
        {
            return _tresureChance;
        }

        set
        {
            _tresureChance = value;
        }
    }

    public int TresureChanceMax
    {
        get
        {
            return _tresureChanceMax;
        }

        set
        {
            _tresureChanceMax = value;
        }
    }

    public int ChanceMaxAttack
    {
        get
        {
            return _chanceMaxAttack;
        }

        set
        {
            _chanceMaxAttack = value;
        }
    }

    public int TreasureBox
    {
        get
        {
            return _treasureBox;
        }

        set
        {
            _treasureBox = value;
        }
    }
}

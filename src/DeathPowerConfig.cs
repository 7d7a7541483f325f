/*
 * Serializable data row for one death power: its PowerID key, a PowerName value, a consumption
 * amount, and a buff id and index. Each is exposed through a plain get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathPowerConfig
{
    [SerializeField]
    private int _powerID;


    /// <summary>
    /// PowerName is an int, not text, and is stored and returned as given.
    /// </summary>
    [SerializeField]
    private int _powerName;


    [SerializeField]
    private int _consumptionInPower;


    [SerializeField]
    private int _buffId;


    [SerializeField]
    private int _buffIndex;

    /// <summary>
    /// PowerID is the key DeathPowerConfigs indexes by and the value MaxPowerId reads.
    /// </summary>
    public int PowerID
    {
        get
        {
            return _powerID;
        }

        set
        {
            _powerID = value;
        }
    }

    public int PowerName
    {
        get
        {
            return _powerName;
        }

        set
        {
            _powerName = value;
        }
    }

    public int ConsumptionInPower
    {
        get
        {
            return _consumptionInPower;
        }

        set
        {
            _consumptionInPower = value;
        }
    }

    public int BuffId
    {
        get
        {
            return _buffId;
        }

        set
        {
            _buffId = value;
        }
    }

    public int BuffIndex
    {
        get
        {
            return _buffIndex;
        }

        set
        {
            _buffIndex = value;
        }
    }
}

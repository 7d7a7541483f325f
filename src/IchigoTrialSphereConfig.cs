/*
 * Plain serializable row of values keyed by ConfigID in IchigoTrialSphereConfigs; every field is a
 * private SerializeField behind a get/set property, with no parsing or checks.
 */
using System;
using UnityEngine;

[Serializable]
public class IchigoTrialSphereConfig
{
    [SerializeField]
    private int _configID;
    public int ConfigID
    {
        get { return _configID; }
        set { _configID = value; }
    }

    [SerializeField]
    private string _name;
    public string Name {
        get { return _name; }
        set { _name = value; }
    }


    [SerializeField]
    private string _type;
    public string Type {
        get { return _type; }
        set { _type = value; }
    }


    [SerializeField]
    private int _score;
    public int Score {
        get { return _score; }
        set { _score = value; }
    }


    [SerializeField]
    private int _probability;
    public int Probability {
        get { return _probability; }
        set { _probability = value; }
    }

    /// <summary>
    /// No code here keeps DropMinTime at or below DropMaxTime, so a row with the two reversed is
    /// stored as-is.
    /// </summary>
    [SerializeField]
    private int _dropMaxTime;
    public int DropMaxTime {
        get { return _dropMaxTime; }
        set { _dropMaxTime = value; }
    }

    [SerializeField]
    private int _dropMinTime;
    public int DropMinTime {
        get { return _dropMinTime; }
        set { _dropMinTime = value; }
    }
}

/*
 * Holds one exam setting row: a ConfigId key, a required level and a countdown in seconds.
 * ExamSettings indexes these rows by ConfigId.
 */
using System;
using UnityEngine;

[Serializable]
public class ExamSetting
{
    [SerializeField]
    private int _configId; //配置ID

    [SerializeField]
    private int _needLevel; //需要等级

    [SerializeField]
    private int _countDown; //倒计时（秒）

    public int ConfigId
    {
        get { return _configId; }
        set { _configId = value; }
    }

    public int NeedLevel
    {
        get { return _needLevel; }
        set { _needLevel = value; }
    }

    public int CountDown
    {
        get { return _countDown; }
        set { _countDown = value; }
    }
}

using System;
using UnityEngine;

/// <summary>
/// Hot spring rules row. VipTime is the ticket count of a ten-bath, ReGameCost the price of each replay.
/// </summary>
[Serializable]
public class SpringSetting
{
    [SerializeField] int _configID;
    [SerializeField] int _vipCost;
    [SerializeField] int _vipTime;
    [SerializeField] int[] _reGameCost;
    [SerializeField] int[] _bubbleText;
    [SerializeField] int _needPlayerLevel;

    public int ConfigID { get { return _configID; } }
    public int VipCost { get { return _vipCost; } }
    public int VipTime { get { return _vipTime; } }
    public int[] ReGameCost { get { return _reGameCost; } }
    public int[] BubbleText { get { return _bubbleText; } }
    public int NeedPlayerLevel { get { return _needPlayerLevel; } }
}

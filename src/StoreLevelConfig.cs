using System;
using UnityEngine;

/// <summary>
/// One level of the Puyuan shop and the player level it needs.
/// </summary>
[Serializable]
public class StoreLevelConfig
{
    [SerializeField] int _level;
    [SerializeField] int _characterLevel;
    [SerializeField] int _levelDesc;
    [SerializeField] int _upgradeDesc;
    [SerializeField] int[] _newCommodityID;

    public int Level { get { return _level; } }
    public int CharacterLevel { get { return _characterLevel; } }
    public int LevelDesc { get { return _levelDesc; } }
    public int UpgradeDesc { get { return _upgradeDesc; } }
    public int[] NewCommodityID { get { return _newCommodityID; } }
}

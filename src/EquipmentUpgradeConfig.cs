/*
 * Holds one equipment upgrade row: the level, used as its key, and the upgrade need that
 * GetUpgradeNeededMoney reads.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentUpgradeConfig
{
    [SerializeField]
    private int _level; //等级

    [SerializeField]
    private int _upgradeNeed; //消耗物品	

    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    public int UpgradeNeed
    {
        get { return _upgradeNeed; }
        set { _upgradeNeed = value; }
    }
}

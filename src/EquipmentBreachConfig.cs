/*
 * Holds one equipment breakthrough row: its key, level, skill value and consumed items.
 * ParseBreachItem parses the item list from text.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentBreachConfig
{
    [SerializeField]
    private int _breachID; //装备升级配置ID

    [SerializeField]
    private int _breachLevel; //突破等级

    [SerializeField]
    private int _activateSkill; //突破品质达到

    [SerializeField]
    private ItemNeed[] _breachItem; //突破消耗物品

    public int BreachID
    {
        get { return _breachID; }
        set { _breachID = value; }
    }

    public int BreachLevel
    {
        get { return _breachLevel; }
        set { _breachLevel = value; }
    }

    public int ActivateSkill
    {
        get { return _activateSkill; }
        set { _activateSkill = value; }
    }

    public ItemNeed[] BreachItem
    {
        get { return _breachItem; }
        set { _breachItem = value; }
    }

    public static int GetConfigId(int equipId, int stage)
    {
        // Packs an equipment id and a stage into one key. For example, equipId 12 and stage 3 give
        // 1203. Keys stay distinct only while stage is 0 to 99.
        return equipId*100 + stage;
    }

    public void ParseBreachItem(string text)
    {
        _breachItem = ConfigLoader.ParseArrayOfStruct<ItemNeed>(text);
    }
}

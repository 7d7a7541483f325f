/*
 * Holds one exceed-growth stage row: its key, name value, base and equipment growth rates and a
 * power value. It also holds two cost lists, base and extra, each parsed from text by its own
 * Parse method. ExceedGrowthConfigs indexes these rows by GrowthLevel.
 */
using System;
using UnityEngine;

[Serializable]
public class ExceedGrowthConfig
{
    [SerializeField]
    private int _growthLevel; //阶段id

    [SerializeField]
    private int _growthLevelName; //阶段名称

    [SerializeField]
    private int _baseGrowthRate; //角色基础成长率

    [SerializeField]
    private int _equipmentGrowthRate; //装备成长率

    [SerializeField]
    private int _mp; //提示的战力

    [SerializeField]
    private RewardItem[] _baseExceedCost; //基础超越消耗物品

    [SerializeField]
    private RewardItem[] _extraExceedCost; //额外超越消耗物品

    public int GrowthLevel
    {
        get { return _growthLevel; }
        set { _growthLevel = value; }
    }

    public int GrowthLevelName
    {
        get { return _growthLevelName; }
        set { _growthLevelName = value; }
    }

    public int BaseGrowthRate
    {
        get { return _baseGrowthRate; }
        set { _baseGrowthRate = value; }
    }

    public int EquipmentGrowthRate
    {
        get { return _equipmentGrowthRate; }
        set { _equipmentGrowthRate = value; }
    }

    public int Mp
    {
        get { return _mp; }
        set { _mp = value; }
    }

    public RewardItem[] BaseExceedCost
    {
        get { return _baseExceedCost; }
        set { _baseExceedCost = value; }
    }

    public RewardItem[] ExtraExceedCost
    {
        get { return _extraExceedCost; }
        set { _extraExceedCost = value; }
    }

    /// <summary>
    /// Replaces the whole base cost array with the parsed result instead of appending, so repeated
    /// calls keep only the last text.
    /// </summary>
    public void ParseBaseExceedCost(string text)
    {
        _baseExceedCost = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

    /// <summary>
    /// Fills the extra cost array independently of the base one; parsing one leaves the other
    /// untouched.
    /// </summary>
    public void ParseExtraExceedCost(string text)
    {
        _extraExceedCost = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
}

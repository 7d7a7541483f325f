/*
 * Holds the exceed-growth master settings: level requirement, growth parameters and stage limits.
 * ParseBaseGrowthRatio splits a semicolon-separated list into per-stage integers. GetBaseGrowth
 * then reads that list by stage, clamping stages past its end.
 */
using System;
using UnityEngine;

[Serializable]
public class ExceedGrowthSetting
{
    [SerializeField]
    private int _iD; //超越主配置ID

    [SerializeField]
    private int _needPlayerLevel; //开放等级要求

    [SerializeField]
    private int[] _baseGrowthRatio; //基础成长力参数s

    [SerializeField]
    private int _equipmentGrowthRatio; //装备成长力参数

    [SerializeField]
    private int _baseExceedLimit; //基础超越阶数上限

    [SerializeField]
    private int _equipmentExceedLimit; //装备超越阶数上限

    [SerializeField]
    private int _maxGrowthLevel; //最大成长力经济

    public int ID
    {
        get { return _iD; }
        set { _iD = value; }
    }

    public int NeedPlayerLevel
    {
        get { return _needPlayerLevel; }
        set { _needPlayerLevel = value; }
    }

    public int[] BaseGrowthRatio
    {
        get { return _baseGrowthRatio; }
        set { _baseGrowthRatio = value; }
    }

    public int EquipmentGrowthRatio
    {
        get { return _equipmentGrowthRatio; }
        set { _equipmentGrowthRatio = value; }
    }

    public int BaseExceedLimit
    {
        get { return _baseExceedLimit; }
        set { _baseExceedLimit = value; }
    }

    public int EquipmentExceedLimit
    {
        get { return _equipmentExceedLimit; }
        set { _equipmentExceedLimit = value; }
    }

    public int MaxGrowthLevel
    {
        get { return _maxGrowthLevel; }
        set { _maxGrowthLevel = value; }
    }

    public void ParseBaseGrowthRatio(string text)
    {
        // Replaces the array with the ';'-separated integers, so "5;8;12" gives three stages, 0 to
        // 2.
        _baseGrowthRatio = ConfigLoader.Split(text, ';');
    }

    public int GetBaseGrowth(int stage)
    {
        // Stages above the last index are clamped to it. With ratios [5, 8, 12], stage 7 reads
        // index 2 and returns 12. A negative stage is not clamped, and an empty array gives index
        // -1; both throw IndexOutOfRangeException.
        int nStage = stage;
        if (nStage > _baseGrowthRatio.Length - 1)
        {
            nStage = _baseGrowthRatio.Length - 1;
        }
        return _baseGrowthRatio[nStage];
    }
}

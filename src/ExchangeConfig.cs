/*
 * Holds one exchange row keyed by Count, the exchange number, with integer soul costs for energy
 * and money and a money rate. ExchangeConfigs indexes these rows by Count.
 */
using System;
using UnityEngine;

[Serializable]
public class ExchangeConfig
{
    [SerializeField]
    private int _count; //第几次兑换

    [SerializeField]
    private int _addEnergyNeedSoul; //恢复体力兑换次数

    [SerializeField]
    private int _addMoneyRatio; //购买费率

    [SerializeField]
    private int _addMoneyNeedSoul; //购买金钱兑换次数

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public int AddEnergyNeedSoul
    {
        get { return _addEnergyNeedSoul; }
        set { _addEnergyNeedSoul = value; }
    }

    public int AddMoneyRatio
    {
        get { return _addMoneyRatio; }
        set { _addMoneyRatio = value; }
    }

    public int AddMoneyNeedSoul
    {
        get { return _addMoneyNeedSoul; }
        set { _addMoneyNeedSoul = value; }
    }
}

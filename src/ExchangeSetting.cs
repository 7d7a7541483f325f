/*
 * Holds the exchange settings row: energy amount and purchase counts, the money base and level
 * factor, and the player level that opens exchanges. ExchangeSettings indexes these rows by
 * ConfigID.
 */
using System;
using UnityEngine;

[Serializable]
public class ExchangeSetting
{
    [SerializeField]
    private int _configID; //配置ID

    [SerializeField]
    private int _addEnergy; //恢复体力数量

    [SerializeField]
    private int _addEnergyTimes; //可购买资源

    [SerializeField]
    private int _moneyBase; //兑换金钱基础量

    [SerializeField]
    private int _playerLevelRatio; //角色等级相关基础兑换量

    [SerializeField]
    private int _addMoneyTimes; //可购买金钱资源

    [SerializeField]
    private int _exchangeNeedLevel; //开放兑换需要角色等级

    public int ConfigID
    {
        get { return _configID; }
        set { _configID = value; }
    }

    public int AddEnergy
    {
        get { return _addEnergy; }
        set { _addEnergy = value; }
    }

    public int AddEnergyTimes
    {
        get { return _addEnergyTimes; }
        set { _addEnergyTimes = value; }
    }

    public int MoneyBase
    {
        get { return _moneyBase; }
        set { _moneyBase = value; }
    }

    public int PlayerLevelRatio
    {
        get { return _playerLevelRatio; }
        set { _playerLevelRatio = value; }
    }

    public int AddMoneyTimes
    {
        get { return _addMoneyTimes; }
        set { _addMoneyTimes = value; }
    }

    public int ExchangeNeedLevel
    {
        get { return _exchangeNeedLevel; }
        set { _exchangeNeedLevel = value; }
    }
}

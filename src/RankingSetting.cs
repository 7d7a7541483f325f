/*
 * Holds one set of ranking settings keyed by ConfigID. It covers a collection interval, the level
 * needed to enter the ranking, four integer values for the role, fighting-power, level and
 * win-rate rankings, an int array of role weights, an award-related value and a request interval.
 * The properties store values as given, with no range checks. ParseCharacterOrder fills the weight
 * array from text through ConfigLoader.
 */
using System;
using UnityEngine;

[Serializable()]
public class RankingSetting {

    [SerializeField]
    private int _configID;   // 配置ID
    [SerializeField]
    private int _dataCollectInterval;   // 排行榜数据收集间隔
    [SerializeField]
    private int _roleRankingNeedLevel;   // 上榜到达等级
    [SerializeField]
    private int _characterRankCollect;   // 玩家角色排行榜
    [SerializeField]
    private int _combatCapabilityCollect;   // 战力排行榜
    [SerializeField]
    private int _levelRankCollect;   // 等级排行榜
    [SerializeField]
    private int _winrateRankCollect;   // 胜率排行榜
    [SerializeField]
    private int[] _characterOrder;   // 玩家角色排名权重
    [SerializeField]
    private int _characterRankingAward;   // 角色排行榜-用于计算奖励相近玩家
    [SerializeField]
    private int _requestTimeInterval;   // 操作时间记录可请求时间间隔

    public int ConfigID {
        get {
            return this._configID;
        }
        set {
            this._configID = value;
        }
    }
    public int DataCollectInterval {
        get {
            return this._dataCollectInterval;
        }
        set {
            this._dataCollectInterval = value;
        }
    }
    public int RoleRankingNeedLevel {
        get {
            return this._roleRankingNeedLevel;
        }
        set {
            this._roleRankingNeedLevel = value;
        }
    }
    public int CharacterRankCollect {
        get {
            return this._characterRankCollect;
        }
        set {
            this._characterRankCollect = value;
        }
    }
    public int CombatCapabilityCollect {
        get {
            return this._combatCapabilityCollect;
        }
        set {
            this._combatCapabilityCollect = value;
        }
    }
    public int LevelRankCollect {
        get {
            return this._levelRankCollect;
        }
        set {
            this._levelRankCollect = value;
        }
    }
    public int WinrateRankCollect {
        get {
            return this._winrateRankCollect;
        }
        set {
            this._winrateRankCollect = value;
        }
    }
    public int[] CharacterOrder {
        get {
            return this._characterOrder;
        }
        set {
            this._characterOrder = value;
        }
    }
    public int CharacterRankingAward {
        get {
            return this._characterRankingAward;
        }
        set {
            this._characterRankingAward = value;
        }
    }
    public int RequestTimeInterval {
        get {
            return this._requestTimeInterval;
        }
        set {
            this._requestTimeInterval = value;
        }
    }

    /// <summary>
    /// Splits the text on ';' through ConfigLoader.Split and replaces the whole array, discarding
    /// earlier weights.
    /// </summary>
    public void ParseCharacterOrder(string text) {
        this._characterOrder = ConfigLoader.Split(text, ';');
    }
}

/*
 * Holds one ranking reward tier: its ID, a rank range given by MinRank and MaxRank, and two point
 * values, one for the level ranking and one for the fighting-power ranking. RankingAwards keys
 * these tiers by ID.
 */
using System;
using UnityEngine;

[Serializable()]
public class RankingAward {

    [SerializeField]
    private int _iD;   // 层级
    [SerializeField]
    private int _minRank;   // 排名下限
    [SerializeField]
    private int _maxRank;   // 排名上限
    [SerializeField]
    private int _levelRankingPoint;   // 等级竞技积分
    [SerializeField]
    private int _fightingRankingPoint;   // 战力积分

    public int ID {
        get {
            return this._iD;
        }
        set {
            this._iD = value;
        }
    }
    public int MinRank {
        get {
            return this._minRank;
        }
        set {
            this._minRank = value;
        }
    }
    public int MaxRank {
        get {
            return this._maxRank;
        }
        set {
            this._maxRank = value;
        }
    }
    public int LevelRankingPoint {
        get {
            return this._levelRankingPoint;
        }
        set {
            this._levelRankingPoint = value;
        }
    }
    public int FightingRankingPoint {
        get {
            return this._fightingRankingPoint;
        }
        set {
            this._fightingRankingPoint = value;
        }
    }
}

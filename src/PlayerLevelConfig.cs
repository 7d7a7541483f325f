/*
 * Holds one player-level row: the level number, the experience value tied to that level and the
 * maximum energy at that level. PlayerLevelConfigs uses PlayerLv as its key, so each level can
 * appear only once.
 */
using System;
using UnityEngine;

[Serializable()]
public class PlayerLevelConfig {

    [SerializeField]
    private int _playerLv;   // 玩家等级
    [SerializeField]
    private int _exp;   // 玩家升级所需的经验值
    [SerializeField]
    private int _maxEnergy;   // 当前等级玩家的体力总值

    public int PlayerLv {
        get {
            return this._playerLv;
        }
        set {
            this._playerLv = value;
        }
    }
    public int Exp {
        get {
            return this._exp;
        }
        set {
            this._exp = value;
        }
    }
    public int MaxEnergy {
        get {
            return this._maxEnergy;
        }
        set {
            this._maxEnergy = value;
        }
    }
}

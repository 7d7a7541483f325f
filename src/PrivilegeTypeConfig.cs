/*
 * Holds one privilege row keyed by PrivilegeID, with its type, a daily count and the VIP level it
 * is tied to, all as unchecked integers. Nothing here relates the fields to one another or bounds
 * them, so MaxNum may be zero or negative as loaded.
 */
using System;
using UnityEngine;

[Serializable()]
public class PrivilegeTypeConfig {

    [SerializeField]
    private int _privilegeID;   // 特权ID
    [SerializeField]
    private int _type;   // 特权类型
    [SerializeField]
    private int _maxNum;   // 特权每天免费领取或使用的次数
    [SerializeField]
    private int _vipLevel;   // VIP限制等级

    public int PrivilegeID {
        get {
            return this._privilegeID;
        }
        set {
            this._privilegeID = value;
        }
    }
    public int Type {
        get {
            return this._type;
        }
        set {
            this._type = value;
        }
    }
    public int MaxNum {
        get {
            return this._maxNum;
        }
        set {
            this._maxNum = value;
        }
    }
    public int VipLevel {
        get {
            return this._vipLevel;
        }
        set {
            this._vipLevel = value;
        }
    }
}

/*
 * Holds one monster's row of configuration data: integer stats and ids, plus an array of active
 * skill ids and an array of passive skills. Each value sits in a private serialized field behind a
 * plain get/set property with no checks, so any value passes through unchanged, including
 * negatives and null arrays. The two array fields are filled from text by ParseSkillList and
 * ParsePassiveSkillList, which hand the parsing to ConfigLoader. MonsterConfigs stores these
 * objects and looks them up by Id.
 */
using System;
using UnityEngine;

/// <summary>
/// [Serializable] together with [SerializeField] on the private fields lets Unity's serializer
/// store them, which is how MonsterConfigs can keep a serialized list of these objects.
/// </summary>
[Serializable()]
public class MonsterConfig {

    [SerializeField]
    private int _id;   // 怪物ID
    [SerializeField]
    private int _level;   // 怪物等级
    [SerializeField]
    private int _resourceId;   // 模型ID
    [SerializeField]
    private int _name;   // 名字ID
    [SerializeField]
    private int _hp;   // 初始HP
    [SerializeField]
    private int _mp;   // 初始MP
    [SerializeField]
    private int _atk;   // 初始攻击力（伤害加乘）
    [SerializeField]
    private int _def;   // 初始防御力（伤害减免）
    [SerializeField]
    private int _sta;   // 初始闪避
    [SerializeField]
    private int _crit;   // 初始暴击
    [SerializeField]
    private int _tough;   // 初始破击
    [SerializeField]
    private int _mpRecoverSpeed;   // 初始MP回复速度
    [SerializeField]
    private int _hurtMpRecover;   // 初始每次受伤时回复的MP值
    [SerializeField]
    private int _dashSpCostPct;   // 初始闪电冲刺的SP消耗（百分比整数）
    [SerializeField]
    private int _spRecoverInterval;   // 初始SP恢复间隔时间
    [SerializeField]
    private int _spRecoverSpeedPct;   // 初始SP恢复速度（百分比整数）
    [SerializeField]
    private int _floatingValue;   // 漂浮值（到达玩家死亡线以下N米会传回地面）
    [SerializeField]
    private int[] _skillList;   // 主动技能列表（格式：int1;int2 ...）
    [SerializeField]
    private PassiveSkillConfig[] _passiveSkillList;   // 被动技能列表（格式：{ int1， int2 }, ...）
    [SerializeField]
    private int _restrain;    // 克制角色

    public int Id {
        get {
            return this._id;
        }
        set {
            this._id = value;
        }
    }
    public int Level {
        get {
            return this._level;
        }
        set {
            this._level = value;
        }
    }
    public int ResourceId {
        get {
            return this._resourceId;
        }
        set {
            this._resourceId = value;
        }
    }
    public int Name {
        get {
            return this._name;
        }
        set {
            this._name = value;
        }
    }
    public int Hp {
        get {
            return this._hp;
        }
        set {
            this._hp = value;
        }
    }
    public int Mp {
        get {
            return this._mp;
        }
        set {
            this._mp = value;
        }
    }
    public int Atk {
        get {
            return this._atk;
        }
        set {
            this._atk = value;
        }
    }
    public int Def {
        get {
            return this._def;
        }
        set {
            this._def = value;
        }
    }
    public int Sta {
        get {
            return this._sta;
        }
        set {
            this._sta = value;
        }
    }
    public int Crit {
        get {
            return this._crit;
        }
        set {
            this._crit = value;
        }
    }
    public int Tough {
        get {
            return this._tough;
        }
        set {
            this._tough = value;
        }
    }
    public int MpRecoverSpeed {
        get {
            return this._mpRecoverSpeed;
        }
        set {
            this._mpRecoverSpeed = value;
        }
    }
    public int HurtMpRecover {
        get {
            return this._hurtMpRecover;
        }
        set {
            this._hurtMpRecover = value;
        }
    }
    public int DashSpCostPct {
        get {
            return this._dashSpCostPct;
        }
        set {
            this._dashSpCostPct = value;
        }
    }
    public int SpRecoverInterval {
        get {
            return this._spRecoverInterval;
        }
        set {
            this._spRecoverInterval = value;
        }
    }
    public int SpRecoverSpeedPct {
        get {
            return this._spRecoverSpeedPct;
        }
        set {
            this._spRecoverSpeedPct = value;
        }
    }

    public int FloatingValue {
        get {
            return this._floatingValue;
        }
        set {
            this._floatingValue = value;
        }
    }
    public int[] SkillList {
        get {
            return this._skillList;
        }
        set {
            this._skillList = value;
        }
    }
    public PassiveSkillConfig[] PassiveSkillList {
        get {
            return this._passiveSkillList;
        }
        set {
            this._passiveSkillList = value;
        }
    }

    public int Restrain {
        get {
            return this._restrain;
        }
        set {
            this._restrain = value;
        }
    }

    /// <summary>
    /// Replaces _skillList with whatever ConfigLoader.Split returns when the text is split on ';'.
    /// Earlier contents are discarded, not merged.
    /// </summary>
    public void ParseSkillList(string text) {
        this._skillList = ConfigLoader.Split(text, ';');
    }
    /// <summary>
    /// Replaces _passiveSkillList with the PassiveSkillConfig array that
    /// ConfigLoader.ParseArrayOfStruct builds from the text, again dropping any previous array.
    /// </summary>
    public void ParsePassiveSkillList(string text) {
        this._passiveSkillList = ConfigLoader.ParseArrayOfStruct<PassiveSkillConfig>(text);
    }
}

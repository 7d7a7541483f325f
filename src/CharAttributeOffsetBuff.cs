/*
 * Rewrites the target's attack, defence, health, mana, crit and stamina from its parent
 * attributes. Each value is scaled by a per-type ratio from _attributes and a per-level multiplier
 * from _values. In Enable mode the rewrite happens once in OnEnable; in Times mode OnTick waits
 * out Delay and then repeats it about once per second. Before any rewrite IsForbid checks the
 * target's special states, and the Fixed limit puts the target in the fixed state while the buff
 * is on. The ResetToInit modify type skips the per-level setup and hands the current attribute
 * values straight to ResetAttributes.
 */
using UnityEngine;

public class CharAttributeOffsetBuff : Buff
{
    /// <summary>
    /// Enable applies once when the buff turns on; Times reapplies on a one-second cycle driven
    /// from OnTick.
    /// </summary>
    public enum EffectMode
    {
        Enable,//有效时更新
        Times,//更新频率
    }

    public enum LimitType
    {
        None,
        Fixed,//固定
    }

    /// <summary>
    /// Per-level multipliers; OnInit clamps Level to the array length and stores the chosen entry
    /// in _attributesOffset.
    /// </summary>
    float[] _values;
    /// <summary>
    /// Per-type ratios looked up by GetAttibuteValue; a type that is not listed gives ratio 0.
    /// </summary>
    AttributeOffset[] _attributes;
    BuffModifyType _modifyType;
    float _attributesOffset;
    LimitType _limit;
    EffectMode _mode;

    float _delay;
    /// <summary>
    /// Seconds until the next Times-mode update; starting at 0 makes the first update run on the
    /// first tick after the delay.
    /// </summary>
    float _curTime;
    /// <summary>
    /// Delay remaining for this activation, refilled from Delay in OnInit.
    /// </summary>
    float _curDelay;
    /// <summary>
    /// True when any entry in _attributes has a positive value; it lets the buff keep working while
    /// the target is in the fixed state.
    /// </summary>
    bool _isEnableInherit;//是否启用继承

    public CharAttributeOffsetBuff()
    {

    }

    public CharAttributeOffsetBuff(int id, float[] duration, int descId, int fxId, int flag, float[] values, AttributeOffset[] attributes, BuffModifyType modifyType, CharAttributeOffsetBuff.LimitType limit, float delay, CharAttributeOffsetBuff.EffectMode mode)
        : base(id, duration, descId, fxId, flag)
    {
        _values = values;
        _attributes = attributes;
        _modifyType = modifyType;
        _limit = limit;
        _delay = delay;
        _mode = mode;
        UpdateInterval = 0.1f;//buff更新频率

        // OnTick returns at once in Enable mode, so a delay set with that mode never takes effect.
        if (_mode == EffectMode.Enable && _delay > 0 && Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("CharAttributeOffsetBuff when mode is Enable can't set delay"));
        }
    }

    public EffectMode Mode
    {
        get { return _mode; }
        set
        {
            _mode = value;
        }
    }

    public float Delay
    {
        get { return _delay; }
        set
        {
            _delay = value;
        }
    }

    public LimitType Limit
    {
        get { return _limit; }
        set
        {
            _limit = value;
        }
    }

    public BuffModifyType ChangeType
    {
        get { return _modifyType; }
        set
        {
            _modifyType = value;
        }
    }

    public float[] Values
    {
        get { return _values; }
        set
        {
            _values = value;
        }
    }

    public AttributeOffset[] Attributes
    {
        get { return _attributes; }
        set
        {
            _attributes = value;
        }
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] values, AttributeOffset[] attributes, BuffModifyType modifyType, LimitType limit, float delay, EffectMode mode)
    {
        Init(id, duration, descId, fxId, flag);
        _values = values;
        _attributes = attributes;
        _modifyType = modifyType;
        _limit = limit;
        _delay = delay;
        _mode = mode;
        UpdateInterval = 0.1f;//buff更新频率

        if (Id == 30507 && Global.DEBUG)
        {
            Debug.LogFormat("{0}  init!", "CharAttributeOffsetBuff");
        }
    }

    public override Buff DeepClone()
    {
        return new CharAttributeOffsetBuff(Id, Duration, DescId, FxId, Flag, _values, _attributes, _modifyType, _limit, _delay, _mode);
    }

    public override void DeepClone(Buff buff)
    {
        CharAttributeOffsetBuff buffTmp = buff as CharAttributeOffsetBuff;
        buffTmp.Init(Id, Duration, DescId, FxId, Flag, _values, _attributes, _modifyType, _limit, _delay, _mode);
    }

    protected override void OnInit()
    {
        // ResetToInit needs no per-level value, so this return leaves _attributesOffset,
        // _isEnableInherit, _curDelay and _curTime as they were.
        if (ChangeType == BuffModifyType.ResetToInit)
        {
            return;
        }

        int level = Level;
        if (level > _values.Length)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogWarning(string.Format("CharAttributeOffsetBuff {0}, No value for level {1}", Id, Level));
            }
            // A level past the table's end falls back to the last entry instead of failing.
            // Example: Level 5 with three values uses _values[2].
            level = _values.Length;
        }

        _attributesOffset = _values[level - 1];

        _isEnableInherit = EnableInherit();

        _curDelay = Delay;
        _curTime = 0;//进来下帧执行
    }

    protected override void OnTick(float delta)
    {
        if (Id == 30507 && Global.DEBUG)
        {
            Debug.LogFormat("{0}  ontick mode -> {1} , isforbid -> {2} delay -> {3}!", "CharAttributeOffsetBuff", Mode, IsForbid(), _curDelay);
        }

        if (Mode == EffectMode.Enable)
        {
            return;
        }

        if (IsForbid())
        {
            return;
        }

        // The delay counts down before the check below. A delay of 0.25 with 0.1-second ticks goes
        // 0.15, 0.05, -0.05, so the first update runs on the third tick.
        if (_curDelay > 0)
        {
            _curDelay -= delta;
        }

        if (_curDelay > 0)
        {
            return;
        }

        // After an update _curTime is set to 1 and drops by delta each tick, so with 0.1-second
        // ticks the next update comes about ten ticks later.
        if (_curTime <= 0)
        {
            _curTime = 1f;
            UpdateActorAttributes();
        }

        _curTime -= delta;
    }

    protected override void OnEnable()
    {
        // A forbidden target gets neither the one-time update nor the fixed state, yet OnDisable
        // still clears the fixed state whenever Limit is Fixed.
        if (IsForbid())
        {
            return;
        }
            
        if (Mode == EffectMode.Enable)
        {
            UpdateActorAttributes();
        }

        if (Limit == LimitType.Fixed)
        {
            _target.Actor.ActorStateProxy.SetFixed(true);
        }
    }

    protected override void OnDisable()
    {
        if (Limit == LimitType.Fixed)
        {
            _target.Actor.ActorStateProxy.SetFixed(false);
        }
    }

    /// <summary>
    /// fixed等情况
    /// </summary>
    bool IsForbid()
    {
        //霸体状态
        if (_target.Actor.SpecialState.IsFobidResetAttribute)
        {
            return true;
        }

        // The fixed state blocks the buff only when no attribute ratio is positive; see
        // EnableInherit.
        if (_target.Actor.SpecialState.IsFixed && !_isEnableInherit)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0} isFixed buff:{1} ignore ", TargetCharName, Id));
            }
            return true;
        }

        if (_target.Actor.IsSuddenDie)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0} 已经突然死亡 buff:{1}无效", TargetCharName, Id));
            }

            return true;
        }

        bool isDebar = _target.Actor.SpecialState.IsDebar;
        if (isDebar)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0}被灵魂禁锢 无法触发buff:{1}", TargetCharName, Id));
            }

            return true;
        }

        return false;
    }

    void UpdateActorAttributes()
    {
        // The fields below are written on these values, which are then passed to ResetAttributes
        // in one call.
        var actorAttrSnap = _target.Actor.Attributes;
        var actorAtkAttrSnap = _target.Attributes;
        if (_modifyType == BuffModifyType.ResetToInit)
        {
            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0}重置属性 time:{1}", TargetCharName, TimeManager.Instance.SystemTimeInt));
            }

            _target.Actor.ResetAttributes(actorAttrSnap, actorAtkAttrSnap);
        }
        else
        {
            // Each new value is parent value × type ratio × level multiplier, plus the current
            // value only in Add mode. Example: parent Atk 200, ratio 0.5 and multiplier 0.2 give
            // 20. Add with current Atk 250 gives 270; any other mode sets 20.
            var actorAttrInit = _target.Actor.ParentAttributes;
            var actorAtkInit = _target.ParentAttributes;
            bool isAdd = (_modifyType == BuffModifyType.Add);
            float attrAtkRatio = GetAttibuteValue(BuffAttributeType.Atk);
            float attrDefRatio = GetAttibuteValue(BuffAttributeType.Def);
            // The health ratio scales both InitialHealth and MaxHealth.
            float attrHpRatio = GetAttibuteValue(BuffAttributeType.Hp);
            float attrStaRatio = GetAttibuteValue(BuffAttributeType.Sta);
            float attrMpRatio = GetAttibuteValue(BuffAttributeType.Mp);
            float attrCritHpRatio = GetAttibuteValue(BuffAttributeType.Crit);

            actorAtkAttrSnap.Atk = ActorInitializer.Encrypt(actorAtkInit.Atk * attrAtkRatio * _attributesOffset + (isAdd ? actorAtkAttrSnap.Atk : 0));

			actorAttrSnap.Defence = ActorInitializer.Encrypt(actorAttrInit.Defence * attrDefRatio * _attributesOffset + (isAdd ? actorAttrSnap.Defence : 0));
            actorAttrSnap.InitialHealth = ActorInitializer.Encrypt(actorAttrInit.InitialHealth * attrHpRatio * _attributesOffset + (isAdd ? actorAttrSnap.InitialHealth : 0));
            actorAttrSnap.MaxHealth = ActorInitializer.Encrypt(actorAttrInit.MaxHealth * attrHpRatio * _attributesOffset + (isAdd ? actorAttrSnap.MaxHealth : 0));
			actorAttrSnap.MaxMana = ActorInitializer.Encrypt(actorAttrInit.MaxMana * attrMpRatio * _attributesOffset + (isAdd ? actorAttrSnap.MaxMana : 0));

            // The × 10000 scales the whole sum, parent-based part and Add term together.
            float calcValue = (actorAtkInit.AbilityCrit * attrCritHpRatio * _attributesOffset + (isAdd ? actorAtkAttrSnap.AbilityCrit : 0)) * 10000f;
            actorAtkAttrSnap.AbilityCrit = ActorInitializer.Encrypt(calcValue);

            actorAttrSnap.maxStamina = actorAttrInit.maxStamina * attrStaRatio * _attributesOffset + (isAdd ? actorAttrSnap.maxStamina : 0);

            if (Global.LOG)
            {
                UnityEngine.Debug.Log(string.Format("{0}属性{1}:攻击:{2},防御:{3},生命(含上限):{4},耐力:{5},灵力:{6},暴击率:{7}附加系数:{8},time:{9}", TargetCharName, ChangeType, attrAtkRatio, attrDefRatio, attrHpRatio, attrStaRatio, attrMpRatio, attrCritHpRatio, _attributesOffset, TimeManager.Instance.SystemTimeInt));
            }

            _target.Actor.ResetAttributes(actorAttrSnap, actorAtkAttrSnap);
        }

        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("{0}当前属性;攻击:{1},防御:{2},生命:{3}/{4} ,耐力:{5},灵力:{6},暴击率:{7} time:{8}", TargetCharName, actorAtkAttrSnap.Atk, actorAttrSnap.Defence, actorAttrSnap.InitialHealth, actorAttrSnap.MaxHealth, actorAttrSnap.maxStamina, actorAttrSnap.MaxMana, actorAtkAttrSnap.AbilityCrit, TimeManager.Instance.SystemTimeInt));
        }
    }

    float GetAttibuteValue(BuffAttributeType typ)
    {
        // Returns the value of the first entry whose type matches; later entries of the same type
        // are ignored.
        for (int i = 0; i < _attributes.Length; i++)
        {
            var ate = _attributes[i];
            if (ate.type == typ)
            {
                return ate.value;
            }
        }

        if (Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find attributes:{0}", typ));
        }

        // A missing type yields 0, which in Add mode leaves that attribute at its current value
        // and in other modes sets it to 0.
        return 0;
    }

    bool EnableInherit()
    {
        // One positive ratio is enough; zero or negative ratios alone return false.
        for (int i = 0; i < _attributes.Length; i++)
        {
            var ate = _attributes[i];
            if (ate.value > 0)
            {
                return true;
            }
        }

        return false;
    }

    public override bool IsOverlapped
    {
        get
        {
            //在范围内更新属性
            return true;
        }
    }
}

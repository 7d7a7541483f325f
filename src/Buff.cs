/*
 * Runs timed status effects on battle actors. Enable(level, caster, target) stores the runtime
 * state and computes a remaining duration scaled by both camps' global battle attributes, then
 * calls the subclass hooks. Tick fires OnTick at UpdateInterval, counts the duration down and asks
 * the target to remove the buff by id when it runs out. Reset re-applies an already enabled buff,
 * and Disable undoes it. Each subclass holds tables indexed by Level minus one and either shifts
 * an actor stat while enabled, feeds mana from events or ticks, or toggles a control state. Static
 * helpers convert value tables to and from ObscuredFloat's encoded form.
 */
using UnityEngine;
using System;

/// <summary>
/// Configuration (id, duration table, desc, fx, flag) comes from the constructor or Init and is
/// copied by DeepClone. Runtime state (level, caster, target, timers) is set by Enable and Reset
/// and cleared by Disable.
/// </summary>
public abstract class Buff : IDeepCloneable<Buff>
{
	/// <summary>
	/// Starts at 1, so level-indexed reads such as CurDuration hit index 0 before any Enable.
	/// </summary>
	private int _level = 1;
	private int _id;
	private int _descId;
	private int _fxId;
	private int _flag;
	
	private int _overCount;
	/// <summary>
	/// One duration in seconds per level; a level reads index level - 1.
	/// </summary>
	private float[] _duration;
	/// <summary>
	/// Seconds between OnTick calls; subclasses change it through UpdateInterval.
	/// </summary>
	private float _updateInterval = 1f;
	
	/// <summary>
	/// Remaining time, counted down only while positive; at zero or below Tick neither counts it
	/// nor expires the buff.
	/// </summary>
	private float _durationLeft;
	
	private bool  _isEnabled;
	protected ActorAttackState _caster;
	protected ActorAttackState _target;
	/// <summary>
	/// Time gathered toward the next OnTick; carries the leftover past each interval and is cleared
	/// in Init.
	/// </summary>
	private  float _elapsedTime;
	
	/// <summary>
	/// Builds a new instance of the same subclass with the same configuration; arrays are passed as
	/// references, so the clone shares them with this buff.
	/// </summary>
	public abstract Buff DeepClone ();
	/// <summary>
	/// Copies this buff's configuration into an existing instance through its Init; the argument
	/// must be the same concrete subclass, since subclasses cast it with as and then call on the
	/// result.
	/// </summary>
	public abstract void DeepClone(Buff buff);

	public Buff()
	{
	}

	public Buff(int id, float[] duration, int descId, int fxId, int flag)
	{
		_id = id;
		_duration = duration;
		_descId = descId;
		_fxId = fxId;
		_flag = flag;
	}

	public int Id
	{
		get { return _id; }
		set { _id = value; }
	}

	public int DescId
	{
		get { return _descId; }
		set { _descId = value; }
	}

	public int FxId
	{
		get { return _fxId; }
		set { _fxId = value; }
	}

	public int Flag
	{
		get { return _flag; }
		set { _flag = value; }
	}

    [Newtonsoft.Json.JsonIgnore]
    public int Level
    {
        get { return _level; }
    }

    public float[] Duration
    {
        get { return _duration; }
        set { _duration = value; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public float CurDuration
    {
        // The unscaled table entry for the current level, not the camp-adjusted time held in
        // DurationLeft.
        get { return _duration[_level - 1]; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public float DurationLeft 
	{
		get { return _durationLeft; }
	}
    [Newtonsoft.Json.JsonIgnore ]
    public virtual float LeftTime
    {
        get
        {
            return 0.0f;
        }
    }

    [Newtonsoft.Json.JsonIgnore]
    public virtual BuffType BaseType
    {
        get { return BuffType.None; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public virtual bool CanBeImmune
    {
        get { return true; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public bool IsEnabled
    {
        get { return _isEnabled; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public virtual int OverlayCount
    {
        get { return _overCount; }
        set { _overCount = value; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public virtual bool IsOverlapped
    {
        get { return false; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public virtual int MaxOverlayCount
    {
        get { return 0; }
    }

    [Newtonsoft.Json.JsonIgnore]
    public string TargetCharName
    {
        get
        {
            return String.Empty;
        }
    }

    protected float UpdateInterval
    {
        get { return _updateInterval; }
        set { _updateInterval = value; }
    }

	/// <summary>
	/// A null table gives 0, and a level above the table length is clamped to the last entry; table
	/// {3, 5} at level 4 returns 5. GetDesc uses this to show a duration for any level.
	/// </summary>
	protected float GetDuration(int level)
	{
		if (_duration == null)
			return 0;

		if (_duration.Length < level)
			level = _duration.Length;

		return _duration[level - 1];
	}
	
	/// <summary>
	/// Sets the same configuration as the five-argument constructor and leaves runtime state alone;
	/// DeepClone(Buff) relies on it to fill an existing instance.
	/// </summary>
	public void Init(int id, float[] duration, int descId, int fxId, int flag)
	{
		_id = id;
		_duration = duration;
		_descId = descId;
		_fxId = fxId;
		_flag = flag;
	}

	public virtual void Encrypt()
	{ }

	/// <summary>
	/// Ignored while already enabled, so re-applying must go through Reset. Caster and target are
	/// stored before Init because Init reads both camps.
	/// </summary>
	public void Enable(int level, ActorAttackState caster, ActorAttackState target)
	{
		if (_isEnabled)
			return;
		
		_isEnabled = true;
		_level = level;
		_caster = caster;
		_target = target;
		
		// Init runs first so OnEnable can rely on the remaining duration and on any per-level
		// values that OnInit prepared.
		Init();
		OnEnable();
	}

	/// <summary>
	/// Rebuilds the timers and remaining duration for the current level; Enable and Reset both call
	/// it, so the duration restarts from full on each re-application.
	/// </summary>
	private void Init()
	{
		_elapsedTime = 0;
		// With no table, or a level past its end, the remaining time stays 0, so Tick never
		// expires the buff and it lasts until removed some other way. The warning fires only when
		// the table exists.
		if ( _duration == null || _level > _duration.Length ) 
		{
			_durationLeft = 0;
			if (Global.DEBUG && _duration != null)
				Debug.LogWarning(string.Format( "Buff {0}, No duration for level {1}", _id, _level ));
		}
		else
		{
			// 增加全局属性加成影响
			BattleMgr battleMgr = GameManager.Instance.Battle;
			// The caster's camp attributes scale durations it gives, and the target's camp
			// attributes scale durations it receives.
			GlobalBattleAttributeInfo casterGba = battleMgr.GetGlobalAttribute(_caster.Camp);
			float casterAffectBuffPct = 0f;
			// Positive is tested before Negative, so a flag holding both bits uses the
			// buff-duration attributes; a flag with neither bit adds nothing.
			if ((_flag & (int)BuffFlag.Positive) != 0)
			{
				// The stored attribute is an integer and is turned into a fraction by
				// Global.INT_TO_FLOAT_FACTOR.
				casterAffectBuffPct = casterGba.CasterAffectBuffDurationPct * Global.INT_TO_FLOAT_FACTOR;
			}
			else if ((_flag & (int)BuffFlag.Negative) != 0)
			{
				casterAffectBuffPct = casterGba.CasterAffectDebuffDurationPct * Global.INT_TO_FLOAT_FACTOR;
			}

			float targetAffectBuffPct = 0f;
			GlobalBattleAttributeInfo targetGba = battleMgr.GetGlobalAttribute(_target.Camp);
			if ((_flag & (int)BuffFlag.Positive) != 0)
			{
				targetAffectBuffPct = targetGba.AcceptorAffectBuffDurationPct * Global.INT_TO_FLOAT_FACTOR;
			}
			else if ((_flag & (int)BuffFlag.Negative) != 0)
			{
				targetAffectBuffPct = targetGba.AcceptorAffectDebuffDurationPct * Global.INT_TO_FLOAT_FACTOR;
			}

			// The bonuses add rather than multiply: base 10 s, caster 0.2 and target -0.1 give 10
			// * (1 + 0.2 - 0.1) = 11 s.
			_durationLeft =  _duration[_level - 1] * (1 + casterAffectBuffPct + targetAffectBuffPct);

		}

		// OnInit runs after the remaining time is set, and InitLeftTime receives that scaled
		// value.
		OnInit();
		InitLeftTime(_durationLeft);
	}

    /// <summary>
    /// Overwrites the remaining time with the given value without camp scaling and passes it to
    /// InitLeftTime. Refused with a debug warning when the buff has no duration table.
    /// </summary>
    public void ResetLeftTime(float leftTime)
    {
        if (_duration == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("buff:{0} time is null can't offset", Id));
            return;
        }

        _durationLeft = leftTime;

        InitLeftTime(_durationLeft);
    }

	/// <summary>
	/// Does nothing if not enabled. OnDisable runs before caster and target are cleared, so
	/// overrides can still reach _target to undo their effects.
	/// </summary>
	public void Disable()
	{
		if (!_isEnabled)
			return;

		_isEnabled = false;
		OnDisable();
		_durationLeft = 0;
		_caster = null;
		_target = null;
	}
	
	/// <summary>
	/// Re-applies to a live buff: the target is kept, level and caster are replaced, the duration
	/// restarts through Init, then OnReset runs. OnEnable is not called here, so subclasses that
	/// change stats re-apply them in OnReset. overCount is stored only when IsOverlapped is true.
	/// </summary>
	public void Reset(int level, ActorAttackState caster, int overCount = 0)
	{
		_level = level;
		_caster = caster;

		if (IsOverlapped)
			_overCount = overCount;

		Init();
		OnReset();
	}

	protected virtual  void OnInit()
	{ }

	protected virtual void OnReset()
	{ }
	
	protected virtual  void OnEnable()
	{ }
	
	protected virtual  void OnDisable()
	{ }

    /// <summary>
    /// Receives the remaining duration from both Init and ResetLeftTime.
    /// </summary>
    protected virtual void InitLeftTime(float offset)
    { 

    }
	public virtual string GetDesc(int level)
	{
		return string.Empty;
	}

	/// <summary>
	/// OnTick fires at most once per call and is passed the interval, not delta, with the overshoot
	/// carried over. With interval 1 and three calls of delta 0.4, elapsed goes 0.4, 0.8, 1.2; the
	/// third call fires OnTick(1) and leaves 0.2.
	/// </summary>
	public void Tick(float curTime, float delta)
	{
		if (!_isEnabled)
			return;

		_elapsedTime  += delta;
		
		if ( _elapsedTime >= _updateInterval) 
		{
			OnTick(_updateInterval);
			_elapsedTime -= _updateInterval;
		}
				
		// Expiry asks the target to remove this buff by id once the time crosses zero; later ticks
		// skip the countdown because the value is no longer positive.
		if ( _durationLeft > 0 )  
		{
			_durationLeft -= delta;
			if ( _durationLeft <= 0 ) 
				_target.RemoveBuff(_id);
		}
	}

	protected virtual  void OnTick(float delta)
	{
	}

	/// <summary>
	/// Works in place: each float is replaced by a float whose raw bits are the int that
	/// ObscuredFloat.Encrypt returns, and Decrypt undoes one value. Each call encodes again, so an
	/// array meant for a single Decrypt must be encoded only once.
	/// </summary>
	public static void Encrypt(float[] values)
	{
		for (int i = 0, n = values.Length; i < n; ++i)
		{
			values[i] = BitConverter.ToSingle(BitConverter.GetBytes(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Encrypt(values[i])), 0);
		}
	}

	public static float Decrypt(float value)
	{
		// The float holds the raw bits of the int result of Encrypt. Reading those bits back as an
		// int recovers them exactly.
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
	}

	/// <summary>
	/// Encodes baseValue and increment the same way and writes the entry back to its slot;
	/// maxOverlayCount is left unchanged.
	/// </summary>
	public static void Encrypt(BuffValue[] values)
	{
		for (int i = 0, n = values.Length; i < n; ++i)
		{
			BuffValue value = values[i];
			value.baseValue = BitConverter.ToSingle(BitConverter.GetBytes(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Encrypt(value.baseValue)), 0);
			value.increment = BitConverter.ToSingle(BitConverter.GetBytes(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Encrypt(value.increment)), 0);
			values[i] = value;
		}
	}
	
	/// <summary>
	/// Decodes both float fields of the given entry the way Decrypt(float) does and returns the
	/// result.
	/// </summary>
	public static BuffValue Decrypt(BuffValue value)
	{
		value.baseValue = CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.baseValue), 0));
		value.increment = CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.increment), 0));
		return value;
	}
}
#region 根据法赞用当前基础值回蓝
/// <summary>
/// Periodic mana gain scaled by the target's MpRecoverSpeed. It can pause while the target casts a
/// skill and waits a delay after the skill ends before resuming.
/// </summary>
public class BasisManaRecoverBuff : Buff
{

    private float[] _speed;
    private float _recoveredValue;
    private float _curSpeed;
    private bool _isPauseOnSkill;
    private bool _isPaused;
    private float _delay;
    private float _delayLeft;                   // 延时剩余时间
    private float _interval;                    // ticktime

    public BasisManaRecoverBuff()
    {
    }

    public BasisManaRecoverBuff(int id, float[] duration, int descId, int fxId, int flag,
        float[] speed, bool isPauseOnSkill, float delay, float interval)
        : base(id, duration, descId, fxId, flag)
    {
        _speed = speed;
        _isPauseOnSkill = isPauseOnSkill;
        _delay = delay;
        _interval = interval;
        // Makes the base Tick call OnTick at this buff's own interval.
        UpdateInterval = _interval;
        _isPaused = false;
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag,
        float[] speed, bool isPauseOnSkill, float delay, float interval)
    {
        Init(id, duration, descId, fxId, flag);
        _speed = speed;
        _isPauseOnSkill = isPauseOnSkill;
        _delay = delay;
        _interval = interval;
        UpdateInterval = _interval;
        _isPaused = false;
        _delayLeft = 0;
    }

    /// <summary>
    /// Shares the speed array, like the base configuration arrays.
    /// </summary>
    public override Buff DeepClone()
    {
        return
            new BasisManaRecoverBuff(Id, Duration, DescId, FxId, Flag,_speed,_isPauseOnSkill,_delay,_interval);
    }

    public override void DeepClone(Buff buff)
    {
        BasisManaRecoverBuff manaRecoverBuff = buff as BasisManaRecoverBuff;
        manaRecoverBuff.Init(Id, Duration, DescId, FxId, Flag, _speed, _isPauseOnSkill, _delay, _interval);
    }

    public float Delay
    {
        get { return _delay; }
        set { _delay = value; }
    }

    public bool IsPauseOnSkill
    {
        get { return _isPauseOnSkill; }
        set { _isPauseOnSkill = value; }
    }

    public float[] Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public float Interval
    {
        get { return _interval; }
        set { _interval = value; }
    }

    /// <summary>
    /// A level past the speed table gives speed 0, so ticks add no mana.
    /// </summary>
    protected override void OnInit()
    {
        _recoveredValue = 0;
        if (Level > _speed.Length)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("BasisManaRecoverBuff {0}, No speed for level {1}", Id, Level));
            _curSpeed = 0;
        }
        else
        {
            _curSpeed = _speed[Level - 1];
        }
    }

    /// <summary>
    /// Handlers are added only when the pause flag is set, and OnDisable removes them under the
    /// same test, so IsPauseOnSkill must not change while the buff is enabled or the add and remove
    /// will not match.
    /// </summary>
    protected override void OnEnable()
    {
        if (IsPauseOnSkill)
        {
            _target.OnCastSkillEvent += OnPause;
            _target.OnSkillFinishedEvent += OnResume;
        }
    }

    protected override void OnDisable()
    {
        if (IsPauseOnSkill)
        {
            _target.OnCastSkillEvent -= OnPause;
            _target.OnSkillFinishedEvent -= OnResume;
        }
    }

    private void OnPause(int skillId)
    {
        _isPaused = true;
    }

    /// <summary>
    /// Each finished skill restarts the full delay, even when a delay is already running.
    /// </summary>
    private void OnResume()
    {
        _isPaused = false;
        _delayLeft = _delay;
    }

    /// <summary>
    /// The delay uses up whole ticks. With delay 1.5 and interval 0.5, the three ticks after resume
    /// take it to 1.0, 0.5 and 0, and mana starts on the fourth.
    /// </summary>
    protected override void OnTick(float delta)
    {
        if (_isPaused)   // buff效果暂停
            return;

        if (_delayLeft > 0)     // 延时减少至0
        {
            _delayLeft -= delta;
            return;
        }

        // Per tick, amount = interval * speed * MpRecoverSpeed; interval 0.5, speed 0.2 and
        // MpRecoverSpeed 20 give 2 mana. A result between -1 and 1 is not applied and is not
        // carried to the next tick.
        _recoveredValue = delta * _curSpeed * _target.Actor.MpRecoverSpeed;
        if (_recoveredValue >= 1 || _recoveredValue <= -1)
        {
            _target.Actor.Mana += _recoveredValue;
        }

        _recoveredValue = 0;
    }

    /// <summary>
    /// The speed is shown as a positive percentage (0.2 appears as 20), and a level with no entry
    /// shows 0.
    /// </summary>
    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            _speed.Length >= level ? Mathf.Abs(_speed[level - 1] * 100) : 0,
            actualDurantion);
    }
}
#endregion
#region 根据法力受伤回蓝
/// <summary>
/// On every hurt event of the target, unless the target is defending, adds the level's factor times
/// MpHurtRecover to its mana at once; nothing runs per tick.
/// </summary>
public class BasisManaHurtRecoverBuff : Buff
{
    private float[] _value;
    private float _curRecoverFactor;

    public BasisManaHurtRecoverBuff()
    { 

    }

    public BasisManaHurtRecoverBuff(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public override Buff DeepClone()
    {
        return new BasisManaHurtRecoverBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        BasisManaHurtRecoverBuff basisManaHurtRecoverBuff = buff as BasisManaHurtRecoverBuff;
        basisManaHurtRecoverBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    /// <summary>
    /// A level past the table gives factor 0, so hurt events add nothing.
    /// </summary>
    protected override void OnInit()
    {
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("BasisManaHurtRecoverBuff {0}, No _value for level {1}", Id, Level));
            _curRecoverFactor = 0;
        }
        else
        {
            _curRecoverFactor = _value[Level - 1];
        }
    }

    /// <summary>
    /// Pairs with OnDisable, which unsubscribes while _target is still set because the base clears
    /// it afterwards.
    /// </summary>
    protected override void OnEnable()
    {
        _target.OnHurtEvent += OnHurt;
    }

    protected override void OnDisable()
    {
        _target.OnHurtEvent -= OnHurt;
    }

    private void OnHurt()
    {
        if (_target.Actor.IsDefending)// 防御状态不能触发
            return;

        _target.Actor.Mana += _curRecoverFactor * _target.Actor.MpHurtRecover;
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            _value.Length >= level ? Mathf.Abs(_value[level - 1]) : 0,
            actualDurantion);
    }
}
#endregion

#region 根据法力伤害敌人回蓝
/// <summary>
/// On the target's hit event, adds the level's factor times MpHitRecover to the target's mana.
/// </summary>
public class BasisManaHitRecoverBuff : Buff
{
    private float[] _value;
    private float _curRecoverFactor;

    public BasisManaHitRecoverBuff()
    {

    }

    public BasisManaHitRecoverBuff(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    public void Init(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public override Buff DeepClone()
    {
        return new BasisManaHitRecoverBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        BasisManaHitRecoverBuff basisManaHitRecoverBuff = buff as BasisManaHitRecoverBuff;
        basisManaHitRecoverBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    protected override void OnInit()
    {
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("BasisManaHitRecoverBuff {0}, No _value for level {1}", Id, Level));
            _curRecoverFactor = 0;
        }
        else
        {
            _curRecoverFactor = _value[Level - 1];
        }
    }

    protected override void OnEnable()
    {
        _target.OnHitEvent += OnHit;
    }

    protected override void OnDisable()
    {
        _target.OnHitEvent -= OnHit;
    }

    /// <summary>
    /// Only HT_None hits count. The call is skipped when the target's Sufferer is an actor that is
    /// defending; a Sufferer that is not an ActorAttackState passes the check.
    /// </summary>
    private void OnHit(BaseAttackState attack, HitType hitState)
    {
        if (hitState != HitType.HT_None || _target == null)
            return;

        ActorAttackState actorAttackState = _target.Sufferer as ActorAttackState;
        if (actorAttackState != null && actorAttackState.Actor.IsDefending) // 防御状态不能触发
            return;

        _target.Actor.Mana += _curRecoverFactor * _target.Actor.MpHitRecover;
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            _value.Length >= level ? Mathf.Abs(_value[level - 1]) : 0,
            actualDurantion);
    }
}
#endregion

/// <summary>
/// Adds a fixed mana rate per second, checked every 0.1 s, and applies it in chunks of at least one
/// whole point. Speed 3 adds 0.3 per tick, so the fourth tick applies 1.2; a negative speed drains
/// mana the same way once the total reaches -1.
/// </summary>
public class ManaRecoverBuff : Buff
{
    private float[] _speed;
    private float _recoveredValue;
    private float _curRecoverSpeed;
    
    public ManaRecoverBuff()
    {
    }

    public ManaRecoverBuff(int id, float[] duration, int descId, int fxId, int flag,
        float[] speed)
        : base(id, duration, descId, fxId, flag)
    {
        _speed = speed;
        // Both the constructor and Init set 0.1 s, so clones keep the same tick spacing.
        UpdateInterval = 0.1f;
    }
    
    public void Init(int id, float[] duration, int descId, int fxId, int flag,
		float[] speed)
	{
		Init(id, duration, descId, fxId, flag);
		_speed = speed;
        UpdateInterval = 0.1f;
    }

    public override Buff DeepClone()
    {
        return new ManaRecoverBuff(Id, Duration, DescId, FxId, Flag, _speed);
    }

    public override void DeepClone(Buff buff)
    {
        ManaRecoverBuff manaRecoverBuff = buff as ManaRecoverBuff;
        manaRecoverBuff.Init(Id, Duration, DescId, FxId, Flag, _speed);
    }

    public float[] Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    protected override void OnInit()
    {
        _recoveredValue = 0;
        if (Level > _speed.Length)
        {
			if (Global.DEBUG)
				Debug.LogWarning(string.Format("ManaRecoverBuff {0}, No speed for level {1}", Id, Level));
            _curRecoverSpeed = 0;
        }
        else
        {
			_curRecoverSpeed = _speed[Level - 1];
        }
    }

    protected override void OnTick(float delta)
    {
        _recoveredValue += delta * _curRecoverSpeed;
        if (_recoveredValue >= 1 || _recoveredValue <= -1  ) {
            _target.Actor.Mana += _recoveredValue;
            _recoveredValue = 0;
        }
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), 
            _speed.Length >= level ? Mathf.Abs(_speed[level - 1]) : 0, 
            actualDurantion);
    }
}

/// <summary>
/// Hurt events fill a pool by the level's value, and each tick, every 1 s by default, moves the
/// pool into mana once it reaches 1. With value 0.4, three hurts give 1.2, applied on the next
/// tick.
/// </summary>
public class ManaHurtRecoverBuff : Buff
{
	private float[] _value;
	private float _recoveredValue;
	private float _curRecoverValue;

    public ManaHurtRecoverBuff()
    {
    }

    public ManaHurtRecoverBuff(int id, float[] duration, int descId, int fxId, int flag,
		float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    
	public void Init(int id, float[] duration, int descId, int fxId, int flag,
		float[] value)
	{
		Init(id, duration, descId, fxId, flag);
		_value = value;
    }

    public override Buff DeepClone()
    {
        return new ManaHurtRecoverBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        ManaHurtRecoverBuff manaHurtRecoverBuff = buff as ManaHurtRecoverBuff;
        manaHurtRecoverBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }
    
    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    /// <summary>
    /// The pool is cleared on every Enable and Reset, so an unapplied part below 1 is dropped when
    /// the buff is re-applied.
    /// </summary>
    protected override void OnInit()
    {
        _recoveredValue = 0;
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
				Debug.LogWarning(string.Format("ManaHurtRecoverBuff {0}, No _value for level {1}", Id, Level));
            _curRecoverValue = 0;
        }
        else
        {
            _curRecoverValue = _value[Level - 1];
        }
    }

    protected override void OnEnable()
    {
		_target.OnHurtEvent += OnHurt;
    }

    protected override void OnDisable()
    {
		_target.OnHurtEvent -= OnHurt;
    }

    private void OnHurt()
    {
        if (_target.Actor.IsDefending) // 防御状态不能触发
            return;

        _recoveredValue += _curRecoverValue;
    }

    protected override void OnTick(float delta)
    {
        if (_recoveredValue >= 1) {
            _target.Actor.Mana += _recoveredValue;
            _recoveredValue = 0;
        }
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), 
            Value.Length >= level? Mathf.Abs(Value[level-1]) : 0,
            actualDurantion);
    }
}

/// <summary>
/// Adds the level's value to AdditionalMpRecoverSpeed while enabled. _changedValue keeps the exact
/// amount added so that removal takes back that amount and no more.
/// </summary>
public class ManaRecoverSpeedBuff : Buff
{
	private float[] _value;
	private float _changedValue;

    public ManaRecoverSpeedBuff()
    { 
    }

    public ManaRecoverSpeedBuff(int id, float[] duration, int descId, int fxId, int flag,
		float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }

    
	public void Init(int id, float[] duration, int descId, int fxId, int flag,
		float[] value)
	{
		Init(id, duration, descId, fxId, flag);
		_value = value;
    }
    
    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone()
    {
        return new ManaRecoverSpeedBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        ManaRecoverSpeedBuff manaRecoverSpeedBuff = buff as ManaRecoverSpeedBuff;
        manaRecoverSpeedBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Removes the old level's amount before adding the new one, so re-applying the buff swaps the
    /// bonus instead of stacking it.
    /// </summary>
    protected override void OnReset()
    {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable()
    {
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
				Debug.LogWarning(string.Format("ManaRecoverSpeedBuff {0}, No value for level {1}", Id, Level));

            // With no entry for the level, _changedValue stays 0, so OnDisable subtracts nothing.
            return;
        }
        
        _changedValue = _value[Level - 1];
        _target.Actor.AdditionalMpRecoverSpeed += _changedValue;
    }

    protected override void OnDisable()
    {
        _target.Actor.AdditionalMpRecoverSpeed -= _changedValue;
        _changedValue = 0;
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            Value.Length >= level ? Mathf.Abs(Value[level - 1]) : 0,
            actualDurantion);
    }
}

/// <summary>
/// Adds the level's value to AdditionalSpRecoverSpeedPct while enabled, keeping the added amount in
/// _changedValue for exact removal and for the swap in OnReset.
/// </summary>
public class StaRecoverSpeedBuff : Buff
{
    private float[] _value;
    private float _changedValue;

    public StaRecoverSpeedBuff()
    { 
    }

    public StaRecoverSpeedBuff(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }


    public void Init(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone()
    {
        return new StaRecoverSpeedBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        StaRecoverSpeedBuff staRecoverSpeedBuff= buff as StaRecoverSpeedBuff;
        staRecoverSpeedBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset()
    {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable()
    {
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("StaRecoverSpeedBuff {0}, No value for level {1}", Id, Level));

            return;
        }

        _changedValue = _value[Level - 1];
        _target.Actor.AdditionalSpRecoverSpeedPct += _changedValue;
    }

    protected override void OnDisable()
    {
        _target.Actor.AdditionalSpRecoverSpeedPct -= _changedValue;
        _changedValue = 0;
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            Value.Length >= level ? Mathf.Abs(Value[level - 1]) : 0,
            actualDurantion);
    }
}

/// <summary>
/// A stacking change to AdditionalMpCostRatio: each application raises the stack up to the level's
/// maximum, and the bonus grows by the increment per extra stack.
/// </summary>
public class MpCostRatioBuff : Buff
{
	private BuffValue[] _value;
	private float _curValue;
	/// <summary>
	/// This subclass keeps its own stack count, which the OverlayCount override returns; the
	/// overCount that Reset writes goes to the base field, which this class does not read.
	/// </summary>
	private int _overlayCount;

    public MpCostRatioBuff()
    { 
    }

    public MpCostRatioBuff(int id, float[] duration, int descId, int fxId, int flag,
		BuffValue[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }
    
	public void Init(int id, float[] duration, int descId, int fxId, int flag,
		BuffValue[] value)
	{
		Init(id, duration, descId, fxId, flag);
		_value = value;
    }
    
    public BuffValue[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone()
    {
        return new MpCostRatioBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        MpCostRatioBuff mpCostRatioBuff = buff as MpCostRatioBuff;
        mpCostRatioBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    /// <summary>
    /// Runs inside both Enable and Reset before OnEnable or OnReset reads the count, so the first
    /// application gives 1 and each re-application adds 1 until the maximum.
    /// </summary>
    protected override void OnInit()
    {
        if(_overlayCount < GetMaxOverlayCount(Level))
        _overlayCount += 1;
    }

    /// <summary>
    /// Takes back the previous bonus and applies one computed from the new stack count.
    /// </summary>
    protected override void OnReset()
    {
        _target.Actor.AdditionalMpCostRatio -= _curValue;
        _curValue = 0;

        OnEnable();
    }

    protected override void OnEnable()
    {
        if (Level > _value.Length)
        {
            _curValue = 0;
            if (Global.DEBUG)
                Debug.LogWarning("Can't find curValue:" + Level);
        }
        else
        {
            BuffValue value = _value[Level - 1];
            // With base 0.1, increment 0.05 and maximum 3, applications give 0.1, 0.15, 0.2, and
            // any later one stays at 0.2.
            _curValue = value.baseValue + value.increment * (_overlayCount - 1);
        }
        
        _target.Actor.AdditionalMpCostRatio += _curValue;
    }

    protected override void OnDisable()
    {
        _target.Actor.AdditionalMpCostRatio -= _curValue;
        _curValue = 0;
        // Clearing the count makes the next Enable start again from one stack.
        _overlayCount = 0;
    }

    public override string GetDesc(int level)
    {
        float baseValue = 0;
        float increment = 0;

        if (level <= _value.Length)
        {
            BuffValue tempValue = _value[level - 1];
            baseValue = Mathf.Abs(tempValue.baseValue);
            increment = Mathf.Abs(tempValue.increment);
        }
        
        float actualDurantion = GetDuration(level);
        // The format gets four arguments: base magnitude, increment magnitude, duration and
        // maximum stacks.
        return string.Format(LanUtil.GetLanStr(DescId), new object[]{ baseValue, increment, actualDurantion, GetMaxOverlayCount(level)});
    }

    public override bool IsOverlapped
    {
        get { return true; }
    }

    public override int OverlayCount
    {
        get { return _overlayCount; }
    }

    public override int MaxOverlayCount
    {
        get { return GetMaxOverlayCount(Level); }
    }

    /// <summary>
    /// A level past the table falls back to the last entry's maximum.
    /// </summary>
    private int GetMaxOverlayCount(int level)
    {
        if (level <= _value.Length)
            return _value[level - 1].maxOverlayCount;

        if (Global.DEBUG)
            Debug.LogWarning("Can't find maxOverlayCount level:" + level);
        return _value[_value.Length - 1].maxOverlayCount;
    }
}

/// <summary>
/// Adds the level's value to AdditionalSpCostRatio while enabled, keeping the added amount in
/// _changedValue for exact removal and for the swap in OnReset.
/// </summary>
public class StaCostRatioBuff : Buff
{
    private float[] _value;
    private float _changedValue;

    public StaCostRatioBuff()
    {
    }

    public StaCostRatioBuff(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
        : base(id, duration, descId, fxId, flag)
    {
        _value = value;
    }


    public void Init(int id, float[] duration, int descId, int fxId, int flag,
        float[] value)
    {
        Init(id, duration, descId, fxId, flag);
        _value = value;
    }

    public float[] Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override Buff DeepClone()
    {
        return new StaCostRatioBuff(Id, Duration, DescId, FxId, Flag, _value);
    }

    public override void DeepClone(Buff buff)
    {
        StaCostRatioBuff staCostRatioBuff = buff as StaCostRatioBuff;
        staCostRatioBuff.Init(Id, Duration, DescId, FxId, Flag, _value);
    }

    protected override void OnReset()
    {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable()
    {
        if (Level > _value.Length)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("StaCostRatioBuff {0}, No value for level {1}", Id, Level));

            return;
        }

        _changedValue = _value[Level - 1];
        _target.Actor.AdditionalSpCostRatio += _changedValue;
    }

    protected override void OnDisable()
    {
        _target.Actor.AdditionalSpCostRatio -= _changedValue;
        _changedValue = 0;
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            Value.Length >= level ? Mathf.Abs(Value[level - 1]) : 0,
            actualDurantion);
    }
}

/// <summary>
/// Gives the target extra tenacity equal to a fraction of its MaxTenacity.
/// </summary>
public class TenacityBuff : Buff
{
	private float[] _tenacityPct;
	private float _changedValue;

    public TenacityBuff()
    { 
    }

    public TenacityBuff(int id, float[] duration, int descId, int fxId, int flag,
		float[] tenacityPct)
        : base(id, duration, descId, fxId, flag)
    {
        _tenacityPct = tenacityPct;
    }

    
	public void Init(int id, float[] duration, int descId, int fxId, int flag,
		float[] tenacityPct)
	{
		Init(id, duration, descId, fxId, flag);
		_tenacityPct = tenacityPct;
    }
    
    public float[] TenacityPct
    {
        get { return _tenacityPct; }
        set { _tenacityPct = value; }
    }

    public override Buff DeepClone()
    {
        return new TenacityBuff(Id, Duration, DescId, FxId, Flag, _tenacityPct);
    }

    public override void DeepClone(Buff buff)
    {
        TenacityBuff tenacityBuff= buff as TenacityBuff;
        tenacityBuff.Init(Id, Duration, DescId, FxId, Flag,  _tenacityPct);
    }

    protected override void OnReset()
    {
        OnDisable();
        OnEnable();
    }

    protected override void OnEnable()
    {
        if (Level > _tenacityPct.Length)
        {
            if (Global.DEBUG)
				Debug.LogWarning(string.Format("TenacityBuff {0}, No tenacityPct for level {1}", Id, Level));

            return;
        }
        // Computed once from MaxTenacity at enable time and stored, so removal takes back the same
        // amount even if MaxTenacity changes; 200 * 0.1 adds 20.
        _changedValue = _target.Actor.MaxTenacity * _tenacityPct[Level - 1];
        _target.Actor.AddAdditionalTenacity(_changedValue);
    }

    protected override void OnDisable()
    {
        _target.Actor.RemoveAdditionalTenacity(_changedValue);
        _changedValue = 0;
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId),
            _tenacityPct.Length >= level ? Mathf.Abs(_tenacityPct[level - 1]) : 0,
            actualDurantion);
    }
}

/// <summary>
/// Holds the target through its state proxy while enabled and releases it on disable; it has no
/// per-level values, so only the duration depends on level.
/// </summary>
public class HoldBuff : Buff
{
    public HoldBuff()
    { 
    }

    public HoldBuff(int id, float[] duration, int descId, int fxId, int flag)
        : base(id, duration, descId, fxId, flag)
    { 
    }

    public override Buff DeepClone()
    {
        return new HoldBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        // Calls only the base Init, so any Buff instance accepts the copy.
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable()
    {
        _target.Actor.ActorStateProxy.SetHold(true);
    }

    protected override void OnDisable()
    {
        _target.Actor.ActorStateProxy.SetHold(false);
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), actualDurantion);
    }
}

/// <summary>
/// Sets the freeze state on the target's state proxy while enabled and clears it on disable.
/// </summary>
public class FreezeBuff : Buff
{
     public FreezeBuff()
    { 
    }

     public FreezeBuff(int id, float[] duration, int descId, int fxId, int flag)
         : base(id, duration, descId, fxId, flag)
    { 
    }

     public override Buff DeepClone()
     {
         return new FreezeBuff(Id, Duration, DescId, FxId, Flag);
     }

     public override void DeepClone(Buff buff)
     {
         buff.Init(Id, Duration, DescId, FxId, Flag);
     }

    protected override void OnEnable()
    {
        _target.Actor.ActorStateProxy.SetFreeze(true);
    }

    protected override void OnDisable()
    {
        _target.Actor.ActorStateProxy.SetFreeze(false);
    }

    public override string GetDesc(int level)
    {
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), actualDurantion);
    }
}

/// <summary>
/// Sets the stun state on the target's state proxy while enabled and clears it on disable.
/// </summary>
public class StunBuff : Buff
{
    public StunBuff()
    { 
    }

    public StunBuff(int id, float[] duration, int descId, int fxId, int flag)
        : base(id, duration, descId, fxId, flag)
    { 
    }

    public override Buff DeepClone()
    {
        return new StunBuff(Id, Duration, DescId, FxId, Flag);
    }

    public override void DeepClone(Buff buff)
    {
        buff.Init(Id, Duration, DescId, FxId, Flag);
    }

    protected override void OnEnable()
    {
        _target.Actor.ActorStateProxy.SetStun(true);
    }

    protected override void OnDisable()
    {
        _target.Actor.ActorStateProxy.SetStun(false);
    }

    public override string GetDesc(int level)
    {
        // The description gets a single argument, the duration for the requested level.
        float actualDurantion = GetDuration(level);
        return string.Format(LanUtil.GetLanStr(DescId), actualDurantion);
    }
}

/*
 * Stacking buff that, while enabled, heals its target's actor each time OnHurtEvent fires. The
 * heal is the smaller of max health times the current factor and the actor's LastHurtRecoverHp.
 * Each OnInit call adds a stack up to the level's cap and recomputes the factor as base plus one
 * increment per extra stack. OnEnable switches on the actor's hurt-recover flag and subscribes;
 * OnDisable unsubscribes, clears the stacks and switches the flag off.
 */
using UnityEngine;

public class HurtRecoverHpBuff : Buff
{
	/// <summary>
	/// One entry per buff level, read at index level - 1.
	/// </summary>
	private BuffValue[] _values;

	private float _curFactor;

	private int _overlayCount;

	public BuffValue[] Values
	{
		get
		{
			return _values;
		}
		set
		{
			_values = value;
		}
	}

	public HurtRecoverHpBuff()
	{
	}

	public HurtRecoverHpBuff(int id, float[] duration, int descId , int fxId, int flag, BuffValue[] values) : base(id, duration, descId, fxId, flag)
	{
		_values = values;
	}

	public void Init(int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values)
	{
		Init(id, duration, descId, fxId, flag);
		_values = values;
	}

	public override Buff DeepClone()
	{
		// The constructor keeps the given array reference, so the clone shares this table.
		return new HurtRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _values);
	}

	public override void DeepClone(Buff buff)
	{
		HurtRecoverHpBuff hurtRecoverHpBuff = buff as HurtRecoverHpBuff;
		hurtRecoverHpBuff.Init(Id, Duration, DescId, FxId, Flag, _values);
	}

	protected override void OnInit()
	{
		// The stack is counted first: base 0.02 and increment 0.01 at the second stack give a
		// factor of 0.03.
		if (_overlayCount < GetMaxOverlayCount(base.Level))
		{
			_overlayCount++;
		}
		// A level past the table gives factor 0, which makes every heal zero and skipped.
		if (base.Level > _values.Length)
		{
			_curFactor = 0f;
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("Can't find curFactor:{0}", base.Level));
			}
		}
		else
		{
			BuffValue buffValue = _values[base.Level - 1];
			_curFactor = buffValue.baseValue + buffValue.increment * (float)(_overlayCount - 1);
		}
	}

	protected override void OnEnable()
	{
		// The flag is switched on before subscribing, and OnDisable switches it off only after
		// unsubscribing.
		_target.Actor.ActorStateProxy.SetEnbaleHurtRecoverHp(true);
		_target.OnHurtEvent += OnHurt;
	}

	protected override void OnDisable()
	{
		_target.OnHurtEvent -= OnHurt;
		// The next enable starts again from one stack.
		_overlayCount = 0;
		_target.Actor.ActorStateProxy.SetEnbaleHurtRecoverHp(false);
	}

	protected override void OnTick(float delta)
	{
		if (Global.LOG)
		{
			Debug.Log(string.Format("HurtRecoverHpBuff 剩余时间：{0} time:{1}", base.DurationLeft, Singleton<TimeManager>.Instance.SystemTimeInt));
		}
	}

	private void OnHurt()
	{
		ActorBasicState actor = _target.Actor;
		// Example: max health 1000 and factor 0.05 allow 50; with LastHurtRecoverHp at 30 the heal
		// is 30.
		float heal = Mathf.Min(actor.MaxHealth * _curFactor, actor.LastHurtRecoverHp);
		// A zero or negative amount changes nothing.
		if (heal > 0f)
		{
			if (Global.LOG)
			{
				Debug.Log(string.Format("{0}受伤回生命:{1} 当前角色最大血量:{2} 伤害量:{3} buff系数:{4} buff等级:{5}", actor.ActorName, heal, actor.MaxHealth, actor.LastHurtRecoverHp, _curFactor, base.Level));
			}
			actor.ModifyHealth(heal, false);
		}
	}

	public override string GetDesc(int level)
	{
		float baseValue = 0f;
		float increment = 0f;
		if (level <= _values.Length)
		{
			BuffValue buffValue = _values[level - 1];
			baseValue = Mathf.Abs(buffValue.baseValue);
			increment = Mathf.Abs(buffValue.increment);
		}
		float duration = GetDuration(level);
		// Absolute values are shown; a level past the table shows zeros while the cap falls back
		// to the last entry.
		return string.Format(LanUtil.GetLanStr(DescId), baseValue, increment, duration, GetMaxOverlayCount(level));
	}

	public override bool IsOverlapped
	{
		get
		{
			return true;
		}
	}

	public override int OverlayCount
	{
		get
		{
			return _overlayCount;
		}
	}

	public override int MaxOverlayCount
	{
		get
		{
			return GetMaxOverlayCount(base.Level);
		}
	}

	private int GetMaxOverlayCount(int level)
	{
		// Levels past the table use the last entry's cap: with 2 entries, level 4 reads
		// _values[1].
		if (level <= _values.Length)
		{
			return _values[level - 1].maxOverlayCount;
		}
		if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Can't find maxOverlayCount level:{0}", level));
		}
		return _values[_values.Length - 1].maxOverlayCount;
	}
}

/*
 * Stacking buff that heals its target's actor on qualifying hits, by a fraction of the sufferer's
 * last injury. Each OnInit call adds one stack, up to the level's cap, and recomputes that
 * fraction from the level's BuffValue entry. OnEnable subscribes OnHit to the target's hit event;
 * OnDisable unsubscribes and clears the stacks, so the next OnInit starts again from one stack.
 */
using System;
using UnityEngine;

public class HitRecoverHpBuff : Buff
{
	/// <summary>
	/// Tested as bit flags in OnHit: Hit (1) lets normal hits heal and DOT (2) lets DOT hits heal.
	/// </summary>
	public enum Type
	{
		Hit = 1,
		DOT = 2
	}

	/// <summary>
	/// One entry per buff level, read at index level - 1.
	/// </summary>
	private BuffValue[] _values;

	/// <summary>
	/// Fraction of LastInjury healed per hit; zero when the level has no table entry.
	/// </summary>
	private float _curFactor;

	/// <summary>
	/// Number of stacks, never raised past GetMaxOverlayCount for the current level.
	/// </summary>
	private int _overlayCount;

	private Type _recoverType;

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

	public Type RecoverType
	{
		get
		{
			return _recoverType;
		}
		set
		{
			_recoverType = value;
		}
	}

	public HitRecoverHpBuff()
	{
	}

	public HitRecoverHpBuff(int id, float[] duration, int descId , int fxId, int flag, BuffValue[] values, Type recoverType) : base(id, duration, descId, fxId, flag)
	{
		_values = values;
		_recoverType = recoverType;
	}

	public void Init(int id, float[] duration, int descId, int fxId, int flag, BuffValue[] values, Type recoverType)
	{
		Init(id, duration, descId, fxId, flag);
		_values = values;
		_recoverType = recoverType;
	}

	public override Buff DeepClone()
	{
		// The constructor stores the given _values reference, so the clone shares this table;
		// stack count and factor start fresh.
		return new HitRecoverHpBuff(Id, Duration, DescId, FxId, Flag, _values, _recoverType);
	}

	public override void DeepClone(Buff buff)
	{
		HitRecoverHpBuff hitRecoverHpBuff = buff as HitRecoverHpBuff;
		// The argument must be a HitRecoverHpBuff; the as cast yields null otherwise and the Init
		// call then throws.
		hitRecoverHpBuff.Init(Id, Duration, DescId, FxId, Flag, _values, _recoverType);
	}

	protected override void OnInit()
	{
		// The stack is counted before the factor is computed. With baseValue 0.1 and increment
		// 0.05, the third call gives 0.1 + 0.05 * 2 = 0.2.
		if (_overlayCount < GetMaxOverlayCount(base.Level))
		{
			_overlayCount++;
		}
		// A level past the table gives factor 0, so later hits heal nothing.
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
		_target.OnHitEvent += OnHit;
	}

	protected override void OnDisable()
	{
		_target.OnHitEvent -= OnHit;
		// Clearing the count here makes a re-enabled buff begin at one stack.
		_overlayCount = 0;
	}

	private void OnHit(BaseAttackState attack, HitType hitType)
	{
		// Trigger hits never heal. A normal hit needs the Hit bit and a DOT hit needs the DOT bit;
		// other hit types pass this check.
		if (hitType == HitType.Trigger || (hitType == HitType.Normal && (_recoverType & Type.Hit) == 0) || (hitType == HitType.DOT && (_recoverType & Type.DOT) == 0) || _target == null)
		{
			return;
		}
		// The amount comes from the sufferer's actor, but the heal goes to the target's own actor,
		// and only when the sufferer is an ActorAttackState.
		ActorAttackState actorAttackState = _target.Sufferer as ActorAttackState;
		if (actorAttackState != null)
		{
			ActorBasicState actor = _target.Actor;
			// A negative factor makes heal negative, so ModifyHealth takes health away and the
			// enhancement is not applied.
			float heal = actorAttackState.Actor.LastInjury * _curFactor;
			if (heal > 0f)
			{
				// Example: LastInjury 200 and factor 0.1 give 20; with HpRecoverEnhancement 0.5
				// the heal becomes 30.
				heal *= actor.HpRecoverEnhancement + 1f;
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
		// Absolute values are shown, so negative factors read as positive; a level past the table
		// shows zeros for both values.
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

	/// <summary>
	/// Levels past the table fall back to the last entry; with 3 entries, level 5 uses the cap in
	/// _values[2].
	/// </summary>
	private int GetMaxOverlayCount(int level)
	{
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

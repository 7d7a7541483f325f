/*
 * Applies a buff that deals one immediate health change when enabled and a capped damage-over-time
 * on each tick. Either part can be skipped while the target dashes, is invincible or defends, as
 * chosen by bit masks. OnInit takes the level's Values entry, clamped to the last one, and
 * decrypts it. SetCurData then fixes both amounts from target or caster stats at that moment.
 * OnEnable, which OnReset also runs, applies the immediate amount; OnTick deals the sustained
 * amount and OnDisable zeroes both. The stored table is always passed through Decrypt, so it has
 * to hold Encrypt's output.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class HurtAndCyclicalBuff : Buff
{
	/// <summary>
	/// Bit values 1, 2 and 4 match the literal masks tested in OnEnable and OnTick; the masks
	/// themselves are kept as int fields.
	/// </summary>
	public enum DuckImmediate
	{
		None,
		Invincible,
		Dash = 2,
		Block = 4
	}

	public enum DuckSustained
	{
		None,
		Invincible,
		Dash = 2,
		Block = 4
	}

	/// <summary>
	/// Chooses what the immediate percentage multiplies in SetCurData; any other value leaves
	/// _curImmedHurt as it was before negation.
	/// </summary>
	public enum ImmediateInjury
	{
		TARGETHP = 1,
		SELFHP,
		SELFATTACK
	}

	/// <summary>
	/// Inside _value these floats hold encrypted bits, and they become real numbers only after
	/// Decrypt.
	/// </summary>
	public struct Values
	{
		public float immediatePct;

		public float sustainedPct;

		public float maxSusValue;

		public Values(float immediatePct, float sustainedPct, float maxSusValue)
		{
			this.immediatePct = immediatePct;
			this.sustainedPct = sustainedPct;
			this.maxSusValue = maxSusValue;
		}
	}

	private int _duckImmed;

	private int _duckSused;

	private ImmediateInjury _immedType;

	private Values[] _value;

	private float _curImmedHurt;

	private float _curSusedHurt;

	private float _interval;

	public float Interval
	{
		get
		{
			return _interval;
		}
		set
		{
			_interval = value;
		}
	}

	public Values[] Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
		}
	}

	public int DuckSused
	{
		get
		{
			return _duckSused;
		}
		set
		{
			_duckSused = value;
		}
	}

	public ImmediateInjury ImmedType
	{
		get
		{
			return _immedType;
		}
		set
		{
			_immedType = value;
		}
	}

	public int DuckImmed
	{
		get
		{
			return _duckImmed;
		}
		set
		{
			_duckImmed = value;
		}
	}

	public HurtAndCyclicalBuff()
	{
	}

	public HurtAndCyclicalBuff(int id, float[] duration, int descId , int fxId, int flag, float interval, Values[] value, int duckImmed, int duckSus, ImmediateInjury immedType) : base(id, duration, descId, fxId, flag)
	{
		_duckImmed = duckImmed;
		_duckSused = duckSus;
		_immedType = immedType;
		_value = value;
		_interval = interval;
		// Both the constructor and Init copy the interval into base.UpdateInterval.
		base.UpdateInterval = _interval;
	}

	public void Init(int id, float[] duration, int descId, int fxId, int flag, float interval, Values[] value, int duckImmed, int duckSus, ImmediateInjury immedType)
	{
		Init(id, duration, descId, fxId, flag);
		_duckImmed = duckImmed;
		_duckSused = duckSus;
		_immedType = immedType;
		_value = value;
		_interval = interval;
		base.UpdateInterval = _interval;
	}

	public override Buff DeepClone()
	{
		return new HurtAndCyclicalBuff(Id, Duration, DescId, FxId, Flag, Interval, Value, DuckImmed, DuckSused, ImmedType);
	}

	public override void DeepClone(Buff buff)
	{
		HurtAndCyclicalBuff hurtAndCyclicalBuff = buff as HurtAndCyclicalBuff;
		hurtAndCyclicalBuff.Init(Id, Duration, DescId, FxId, Flag, _interval, _value, _duckImmed, _duckSused, _immedType);
	}

	protected override void OnInit()
	{
		int num = base.Level;
		if (num > _value.Length)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning(string.Format("HurtAndCyclicalBuff {0}, No value for level {1}", Id, base.Level));
			}
			// Clamped to the last entry: with 3 entries, level 5 reads _value[2].
			num = _value.Length;
		}
		// Values is a struct, so only this copy is decrypted and _value stays encrypted.
		SetCurData(Decrypt(_value[num - 1]));
	}

	public static Values Decrypt(Values value)
	{
		// Each field holds the raw bits of an encrypted int stored in a float, so its bits are read
		// back as an int before decoding.
		value.immediatePct = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.immediatePct), 0));
		value.maxSusValue = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.maxSusValue), 0));
		value.sustainedPct = ObscuredFloat.Decrypt(BitConverter.ToInt32(BitConverter.GetBytes(value.sustainedPct), 0));
		return value;
	}

	private void SetCurData(Values value)
	{
		switch (_immedType)
		{
		case ImmediateInjury.TARGETHP:
			// Example: target max health 1000 and immediatePct 0.1 give 100, which the negation
			// below turns into -100.
			_curImmedHurt = _target.Actor.MaxHealth * value.immediatePct;
			break;
		case ImmediateInjury.SELFATTACK:
			_curImmedHurt = _caster.Atk * value.immediatePct;
			break;
		case ImmediateInjury.SELFHP:
			_curImmedHurt = _caster.Actor.MaxHealth * value.immediatePct;
			break;
		}
		// Negated so that ModifyHealth lowers health for a positive percentage.
		_curImmedHurt *= -1f;
		float num = _target.Actor.MaxHealth * value.sustainedPct;
		// Example: max health 1000 and sustainedPct 0.05 give 50, capped to 30 when maxSusValue is
		// 30. Health changes after OnInit do not change this amount.
		_curSusedHurt = ((!(num > value.maxSusValue)) ? num : value.maxSusValue);
	}

	protected override void OnEnable()
	{
		// One matching bit is enough to skip. Mask 6 (Dash and Block) skips while dashing or
		// defending, but not while only invincible.
		bool flag = false;
		if (_duckImmed != 0)
		{
			if ((_duckImmed & 2) > 0 && _target.Actor.IsInState(ActorBaseState.Dash))
			{
				flag = true;
			}
			if ((_duckImmed & 1) > 0 && _target.Actor.IsInvincible)
			{
				flag = true;
			}
			if ((_duckImmed & 4) > 0 && _target.Actor.IsInState(ActorBaseState.Defend))
			{
				flag = true;
			}
		}
		if (!flag)
		{
			_target.Actor.ModifyHealth(_curImmedHurt, false);
		}
	}

	protected override void OnTick(float delta)
	{
		ActorBasicState actor = _target.Actor;
		float health = actor.Health;
		// A target whose health is exactly zero takes no further ticks.
		if (health == 0f)
		{
			return;
		}
		bool flag = false;
		if (_duckSused != 0)
		{
			if ((_duckSused & 2) > 0 && _target.Actor.IsInState(ActorBaseState.Dash))
			{
				flag = true;
			}
			if ((_duckSused & 1) > 0 && _target.Actor.IsInvincible)
			{
				flag = true;
			}
			if ((_duckSused & 4) > 0 && _target.Actor.IsInState(ActorBaseState.Defend))
			{
				flag = true;
			}
		}
		if (!flag)
		{
			BuffManager instance = Singleton<BuffManager>.Instance;
			// CurBuffId holds this buff's id only for the duration of OnDOT and returns to 0
			// afterwards.
			instance.CurBuffId = Id;
			// Mitigation scales each tick's damage; the stored value stays as set.
			actor.OnDOT(_caster, _curSusedHurt * actor.FinalMitigationSoulPressHurtPct, false,ActorBasicState.HpChangeMiscType.Default);
			instance.CurBuffId = 0;
		}
	}

	public override void Encrypt()
	{
		Encrypt(_value);
	}

	protected override void OnReset()
	{
		// A reset applies the immediate amount again, as computed at the last OnInit.
		OnEnable();
	}

	public void Encrypt(Values[] values)
	{
		// Each call encrypts the current contents again, so a table must go through this once;
		// Decrypt removes only one layer.
		for (int i = 0; i <values.Length ; i++)
		{
			Values value = values[i];
			value.immediatePct = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(value.immediatePct)), 0);
			value.sustainedPct = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(value.sustainedPct)), 0);
			value.maxSusValue = BitConverter.ToSingle(BitConverter.GetBytes(ObscuredFloat.Encrypt(value.maxSusValue)), 0);
			// The struct copy is written back, or the array would keep its old values.
			values[i] = value;
		}
	}

	protected override void OnDisable()
	{
		// After this, a reset or tick deals 0 until OnInit runs again.
		_curImmedHurt = 0f;
		_curSusedHurt = 0f;
	}
}

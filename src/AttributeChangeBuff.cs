/// <summary>
/// Buff that raises one combat attribute of its target (attack, defence or crit) by a per-level
/// amount, either flat or as a fraction of the target's base value. OnEnable passes the level's
/// value through Decrypt, adds the amount to the target's additional stat and remembers it in
/// _changedValue. ResetAttribute subtracts exactly that remembered amount and zeroes it. OnDisable
/// calls it, and OnReset calls it before applying again.
/// </summary>
public class AttributeChangeBuff : Buff
{
	public enum AttributeType
	{
		Atk,
		AtkPct,
		Def,
		DefPct,
		Crit,
		CritPct,
	}
	
	private float[] _value;
	private AttributeType _attriType;
	/// <summary>
	/// This is the amount last added to the target. Subtracting it, rather than recomputing, keeps
	/// removal exact even if the base stat changed in between.
	/// </summary>
	private float _changedValue;
	
	public AttributeChangeBuff()
	{
		
	}

	public AttributeChangeBuff(int id, float[] duration, int descId, int fxId, int flag, float[] value, AttributeType attriType)
		: base(id, duration, descId, fxId, flag)
	{
		_value = value;
		_attriType = attriType;
	}
	
	/// <summary>
	/// Reinitialises an existing instance; DeepClone(Buff) uses it to fill a reused object instead
	/// of allocating one.
	/// </summary>
	public void Init(int id, float[] duration, int descId, int fxId, int flag, float[] value, AttributeType attriType)
	{
		Init(id, duration, descId, fxId, flag);
		
		_value = value;
		_attriType = attriType;
	}
	
	public override void Encrypt ()
	{
		Buff.Encrypt(_value);
	}
	
	public AttributeType AttriType
	{
		get
		{
			return _attriType;
		}
		set
		{
			_attriType = value;
		}
	}
	
	public float[] Value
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
	
	public override Buff DeepClone()
	{
		return new AttributeChangeBuff(Id, Duration, DescId, FxId, Flag, _value, _attriType);
	}
	
	public override void DeepClone (Buff buff)
	{
		// buff must be an AttributeChangeBuff; any other type makes the cast null and the Init
		// call throws.
		AttributeChangeBuff newBuff = buff as AttributeChangeBuff;
		newBuff.Init(Id, Duration, DescId, FxId, Flag, 
			_value, _attriType);
	}
	
	protected override void OnReset()
	{
		ResetAttribute();
		
		OnEnable();
	}
	
	private void ResetAttribute()
	{
		// Each Pct variant adds to the same stat as its flat counterpart, so both are undone the
		// same way; anything not attack or defence falls through to crit.
		if(_attriType == AttributeType.Atk || _attriType == AttributeType.AtkPct)
		{
			_target.AdditionalAtk -= _changedValue;
		}
		else if(_attriType == AttributeType.Def || _attriType == AttributeType.DefPct)
		{
			_target.Actor.AdditionalDefence -= _changedValue;
		}
		else
		{
			_target.AdditionalAbilityCrit -= _changedValue;
		}
		
		_changedValue = 0f;
	}
	
	protected override void OnEnable()
	{
		// Level is 1-based; a level past the value array adds nothing, leaving _changedValue at
		// its current amount.
		if(Level > _value.Length)
		{
			if(Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning(string.Format("AttributeChangeBuff {0}, No value for level {1}", Id, Level));
			}
			
			return;
		}
		
		float value = Decrypt(_value[Level - 1]);
		
		switch(_attriType)
		{
		case AttributeType.Atk:
		{
			_changedValue = value;
			_target.AdditionalAtk += _changedValue;
			break;
		}
		case AttributeType.AtkPct:
		{
			// Example: BaseAtk 200 and a level value of 0.1 add 20 to AdditionalAtk, and that 20
			// is what ResetAttribute later subtracts.
			_changedValue = _target.BaseAtk * value;
			_target.AdditionalAtk += _changedValue;
			break;
		}
		case AttributeType.Def:
		{
			_changedValue = value;
			_target.Actor.AdditionalDefence += _changedValue;
			break;
		}
		case AttributeType.DefPct:
		{
			_changedValue = _target.Actor.BaseDefence * value;
			_target.Actor.AdditionalDefence += _changedValue;
			break;
		}
		case AttributeType.Crit:
		{
			_changedValue = value;
			_target.AdditionalAbilityCrit += _changedValue;
			break;
		}
		case AttributeType.CritPct:
		{
			_changedValue = _target.BaseAbilityCrit * value;
			_target.AdditionalAbilityCrit += _changedValue;
			break;
		}
		default:
		{
			break;
		}
		}
	}
	
	protected override void OnDisable()
	{
		ResetAttribute();
	}

	public override string GetDesc (int level)
	{
		// Levels above the table are clamped to the last entry, and the absolute value is shown,
		// so a reduction displays as a positive number.
		if(level > _value.Length)
		{
			level = _value.Length;
		}
		
		float value = UnityEngine.Mathf.Abs(Decrypt(_value[level - 1]));
		float duration = GetDuration(level);
		return string.Format(LanUtil.GetLanStr(DescId), value, duration);
	}
}

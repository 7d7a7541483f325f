/// <summary>
/// Passive skill that gates its buffs on where one resource (health, mana or stamina, chosen by
/// Type) sits relative to its maximum. Boundary holds one min/max range per skill level. On enable,
/// and on each change event of the chosen resource, UpdateBuff compares current divided by maximum
/// with the range for the current level and adds the buffs on entering it. Leaving the range, or
/// disabling, removes them only when IsExitRemove is set, and _isAdded makes each entry add once.
/// </summary>
public class AttributeBuffSkill : PassiveSkill
{
	/// <summary>
	/// 属性类型
	/// </summary>
	public enum AttributeType
	{
		Hp,
		Mp,
		Sta,
	}
	
	/// <summary>
	/// The range is compared with current value divided by maximum, so its ends are ratios rather
	/// than absolute amounts.
	/// </summary>
	public struct AttributeBoundary
	{
		/// <summary>
		/// The minimum value.
		/// </summary>
		public float minValue;
		
		/// <summary>
		/// The max value.
		/// </summary>
		public float maxValue;
	}
	
	private AttributeType _type;
	private AttributeBoundary[] _boundary;
	
	/// <summary>
	/// Gets or sets the boundary.
	/// </summary>
	/// <value>
	/// The boundary.
	/// </value>
	public AttributeBoundary[] Boundary
	{
		get
		{
			return _boundary;
		}
		set
		{
			_boundary = value;
		}
	}
	
	/// <summary>
	/// If remove all buffs when the end of buff life cycle
	/// </summary>
	private bool _isExitRemove;
	
	public AttributeType Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
		}
	}
	
	public bool IsExitRemove
	{
		get
		{
			return _isExitRemove;
		}
		set
		{
			_isExitRemove = value;
		}
	}
	
	/// <summary>
	/// True once buffs were added for the current stay inside the range; it is cleared on enable
	/// and disable so each enable starts fresh.
	/// </summary>
	private bool _isAdded = false;
	
	public AttributeBuffSkill()
	{
		
	}
	
	public AttributeBuffSkill(int id, bool isAwaysAdd, AffectTarget targetType,
		int descId, int nameId, BuffConfig[][] buffList, float delay, 
		AttributeType type, AttributeBoundary[] boundary, bool isExitRemove, ActiveType enableType)
		: base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
	{
		if(Global.DEBUG)
		{
			if(TargetType != AffectTarget.Self &&
				TargetType != AffectTarget.Teammates &&
				TargetType != AffectTarget.AllEnemies)
			{
				UnityEngine.Debug.LogWarning(string.Format("AttributeBuffSkill: invalid Target type {0}!", TargetType));
			}
		}
		
		_type = type;
		_boundary = boundary;
		_isExitRemove = isExitRemove;
	}
	
	protected AttributeBuffSkill(AttributeBuffSkill source)
		: base(source.Id, source.IsAwaysAdd, source.TargetType, 
		source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
	{
		_type = source.Type;
		_boundary = source.Boundary;
		_isExitRemove = source.IsExitRemove;
	}
	
	public override PassiveSkill DeepClone()
	{
		return new AttributeBuffSkill(this);
	}
	
	protected override void OnEnable()
	{
		// Cleared and checked before subscribing, so a ratio already inside the range at enable
		// time adds the buffs without waiting for a change event.
		_isAdded = false;
		UpdateBuff();
		
		if(_type == AttributeType.Hp)
		{
			_basic.OnHealthChangedEvent += OnHealthChanged;
		}
		else if(_type == AttributeType.Mp)
		{
			_basic.OnManaChangedEvent += OnManaChanged;
		}
		else if(_type == AttributeType.Sta)
		{
			_basic.OnStaminaChangedEvent += OnStaminaChanged;
		}
	}
	
	protected override void OnDisable()
	{
		if(_type == AttributeType.Hp)
		{
			_basic.OnHealthChangedEvent -= OnHealthChanged;
		}
		else if(_type == AttributeType.Mp)
		{
			_basic.OnManaChangedEvent -= OnManaChanged;
		}
		else if(_type == AttributeType.Sta)
		{
			_basic.OnStaminaChangedEvent -= OnStaminaChanged;
		}
		
		if(_isExitRemove)
		{
			RemoveBuff();
		}
		
		_isAdded = false;
	}
	
	private void UpdateBuff()
	{
		// Levels are 1-based: level 3 reads _boundary[2]. A level above the array length skips the
		// check entirely and leaves the buffs as they were.
		if(Level > _boundary.Length)
		{
			if(Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning(string.Format("Passive skill {0}, No boundary for level {1}", Id, Level));
			}
			
			return;
		}
		
		float currValue = 0f;
		if(_type == AttributeType.Hp)
		{
			currValue = _basic.Health / _basic.MaxHealth;
		}
		else if(_type == AttributeType.Mp)
		{
			currValue = _basic.Mana / _basic.MaxMana;
		}
		else if(_type == AttributeType.Sta)
		{
			currValue = _basic.Stamina / _basic.MaxStamina;
		}
		
		AttributeBoundary boundary = _boundary[Level - 1];
		// Both ends are inclusive: a ratio of 0.25 matches a range of 0 to 0.25.
		bool matched = (currValue >= boundary.minValue && currValue <= boundary.maxValue);
		if(matched && !_isAdded)
		{
			AddBuff();
			_isAdded = true;
		}
		else if(!matched && _isAdded)
		{
			// Without IsExitRemove the buffs stay on, but _isAdded still clears, so re-entering
			// the range calls AddBuff again.
			if(_isExitRemove)
			{
				RemoveBuff();
			}
			
			_isAdded = false;
		}
	}
	
	private void OnHealthChanged(float value, ActorBasicState.HpChangeMiscType type)
	{
		UpdateBuff();
	}
	
	private void OnManaChanged(float value)
	{
		UpdateBuff();
	}
	
	private void OnStaminaChanged(float value)
	{
		UpdateBuff();
	}
	
	public override string GetDesc(int level)
	{	
		// With no range for the requested level, the text is formatted with three zeros instead of
		// the bounds and buff text.
		if(_boundary != null && _boundary.Length >= level)
		{
			return string.Format(LanUtil.GetLanStr(DescId), 
				_boundary[level - 1].minValue, _boundary[level - 1].maxValue, GetBuffDesc(level));
		}
		
		return string.Format(LanUtil.GetLanStr(DescId), 
			0, 0, 0);
	}
}

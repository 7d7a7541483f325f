/// <summary>
/// Passive skill that ties its buffs to the owner's base state. While enabled, it listens for
/// base-state changes and adds the buffs whenever the new state shares any flag with the State
/// mask. When the new state shares no flag, the buffs are removed only if IsExitRemove is set.
/// Disabling unsubscribes and applies the same removal rule.
/// </summary>
public class ActorBaseStateSkill : PassiveSkill
{
	private ActorBaseState _state;
	
	/// <summary>
	/// Gets or sets the state.
	/// </summary>
	/// <value>
	/// The state.
	/// </value>
	public ActorBaseState State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}
	
	/// <summary>
	/// If remove all buffs when the end of buff life cycle
	/// </summary>
	private bool _isExitRemove;
	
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
	
	public ActorBaseStateSkill()
	{
		
	}
	
	public ActorBaseStateSkill(int id, bool isAwaysAdd, AffectTarget targetType,
		int descId, int nameId, BuffConfig[][] buffList, float delay, 
		ActorBaseState state, bool isExitRemove, ActiveType enableType)
		: base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
	{
		// This is only a debug-time warning; an unsupported target type is still accepted and
		// stored.
		if(Global.DEBUG)
		{
			if(TargetType != AffectTarget.Self &&
				TargetType != AffectTarget.Teammates &&
				TargetType != AffectTarget.AllEnemies)
			{
				UnityEngine.Debug.LogWarning(string.Format("ActorBaseStateSkill: invalid Target type {0}!", TargetType));
			}
		}
		
		_state = state;
		_isExitRemove = isExitRemove;
	}
	
	/// <summary>
	/// Copy constructor used by DeepClone; it carries the base settings together with the state
	/// mask and exit-remove flag.
	/// </summary>
	protected ActorBaseStateSkill(ActorBaseStateSkill source)
		: base(source.Id, source.IsAwaysAdd, source.TargetType, source.DescId, 
		source.NameId, source.BuffList, source.Delay, source.EnableType)
	{
		_state = source._state;
		_isExitRemove = source._isExitRemove;
	}
	
	public override PassiveSkill DeepClone()
	{
		return new ActorBaseStateSkill(this);
	}
	
	protected override void OnEnable()
	{
		_basic.OnBaseStateChangedEvent += OnStateChanged;
	}
	
	protected override void OnDisable()
	{
		_basic.OnBaseStateChangedEvent -= OnStateChanged;
		
		if(_isExitRemove)
		{
			RemoveBuff();
		}
	}
	
	private void OnStateChanged(ActorBaseState newState)
	{
		// Bitwise test: with _state covering flags A and B, a new state holding either one
		// matches. AddBuff runs on every matching change, not only on entry.
		if((newState & _state) == 0)
		{
			if(_isExitRemove)
			{
				RemoveBuff();
			}
		}
		else
		{
			AddBuff();
		}
	}
	
	public override string GetDesc(int level)
	{	
		return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
	}
}

/// <summary>
/// Passive skill that reacts to base-state changes by looking at the owner's previous state, not
/// the new one. On each change it adds the buffs if PreState shares a flag with the configured
/// mask. It never removes them itself, and disabling only unsubscribes.
/// </summary>
public class ActorPreBaseStateSkill : PassiveSkill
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

	public ActorPreBaseStateSkill()
	{
		
	}
	
	public ActorPreBaseStateSkill(int id, bool isAwaysAdd, AffectTarget targetType,
		int descId, int nameId, BuffConfig[][] buffList, float delay, 
		ActorBaseState state, ActiveType enableType)
		: base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
	{
		if(Global.DEBUG)
		{
			if(TargetType != AffectTarget.Self &&
				TargetType != AffectTarget.Teammates &&
				TargetType != AffectTarget.AllEnemies)
			{
				UnityEngine.Debug.LogWarning(string.Format("ActorPreBaseStateSkill: invalid Target type {0}!", TargetType));
			}
		}
		
		_state = state;
	}
	
	protected ActorPreBaseStateSkill(ActorPreBaseStateSkill source)
		: base(source.Id, source.IsAwaysAdd, source.TargetType,
		source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
	{
		_state = source._state;
	}
	
	public override PassiveSkill DeepClone()
	{
		return new ActorPreBaseStateSkill(this);
	}
	
	protected override void OnEnable()
	{
		_basic.OnBaseStateChangedEvent += OnStateChanged;
	}
	
	protected override void OnDisable()
	{
		_basic.OnBaseStateChangedEvent -= OnStateChanged;
	}
	
	private void OnStateChanged(ActorBaseState newState)
	{
		// The newState argument is unused; the test reads the owner's PreState at the moment the
		// event fires.
		if((_basic.PreState & _state) != 0)
		{
			AddBuff();
		}
	}
	
	public override string GetDesc(int level)
	{	
		return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
	}
}

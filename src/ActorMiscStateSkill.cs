/// <summary>
/// Passive skill keyed to one misc event of the owner rather than a flag mask. State selects
/// whether it listens for the defence-broken event or the stand-up event; any other value
/// subscribes to nothing. A defence break adds the buffs unless the owner is dying, stand-up adds
/// them with no matching removal, and disabling only unsubscribes.
/// </summary>
public class ActorMiscStateSkill : PassiveSkill
{
	private ActorMiscState _state;
	
	/// <summary>
	/// Gets or sets the state.
	/// </summary>
	/// <value>
	/// The state.
	/// </value>
	public ActorMiscState State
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
	
	public ActorMiscStateSkill()
	{
		
	}
	
	public ActorMiscStateSkill(int id, bool isAwaysAdd, AffectTarget targetType,
		int descId, int nameId, BuffConfig[][] buffList, float delay, 
		ActorMiscState state, ActiveType enableType)
		: base(id, isAwaysAdd, targetType, descId, nameId, buffList, delay, enableType)
	{
		if(Global.DEBUG)
		{
			if(TargetType != AffectTarget.Self &&
				TargetType != AffectTarget.Teammates &&
				TargetType != AffectTarget.AllEnemies)
			{
				UnityEngine.Debug.LogWarning(string.Format("ActorMiscStateSkill: invalid Target type {0}!", TargetType));
			}
		}
		
		_state = state;
	}
	
	protected ActorMiscStateSkill(ActorMiscStateSkill source)
		: base(source.Id, source.IsAwaysAdd, source.TargetType,
		source.DescId, source.NameId, source.BuffList, source.Delay, source.EnableType)
	{
		_state = source._state;
	}
	
	public override PassiveSkill DeepClone()
	{
		return new ActorMiscStateSkill(this);
	}
	
	protected override void OnEnable()
	{
		// OnDisable picks the event from the same _state value, so State should not change while
		// the skill is enabled or the matching unsubscribe is skipped.
		if(_state == ActorMiscState.DefendBroken)
		{
			_basic.OnDefenceBrokenEvent += OnDefenceBroken;
		}
		else if(_state == ActorMiscState.StandUp)
		{
			_basic.OnStandUpEvent += OnStandUp;
		}
	}
	
	protected override void OnDisable()
	{
		if(_state == ActorMiscState.DefendBroken)
		{
			_basic.OnDefenceBrokenEvent -= OnDefenceBroken;
		}
		else if(_state == ActorMiscState.StandUp)
		{
			_basic.OnStandUpEvent -= OnStandUp;
		}
	}
	
	private void OnDefenceBroken(bool isBroken)
	{
		// A restore event (isBroken false) or a break while dying both remove the buffs; this
		// skill has no exit-remove option.
		if(isBroken && !_basic.IsDying)
		{
			AddBuff();
		}
		else
		{
			RemoveBuff();
		}
	}
	
	private void OnStandUp()
	{
        AddBuff();
	}
	
	public override string GetDesc(int level)
	{	
		return string.Format(LanUtil.GetLanStr(DescId), GetBuffDesc(level));
	}
}
